/*
 * Hosts the match wall tab in two frames: the message list in one, and in the other either a write
 * bar for signed-in users or a login prompt. The three child fragments are created once in
 * OnCreate, added in OnCreateView and removed in OnDestroyView. The removal relies on barAdded to
 * take out the same input fragment that was added.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using System.Collections.Generic;
using Android.Support.V4.Widget;
using Fragment = Android.Support.V4.App.Fragment;

namespace EltaTo.Droid
{
	public class MatchMuroFragment : Android.Support.V4.App.Fragment
	{
		#region Members
		private MatchMsgListFragment matchMsgListFragment;
		private MatchMuroWriteFragment matchMuroBarFragment;
		private MatchMuroLoginFragment matchMuroLoginFragment;
		private bool barAdded;

		public MatchMsgListFragment MatchMsgListFragment { get { return matchMsgListFragment; } }

		#endregion

		#region View lifecycle


		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Created once per fragment instance, so each view creation adds these same instances
			// again after OnDestroyView removed them.
			matchMsgListFragment = new MatchMsgListFragment ();
			matchMuroBarFragment = new MatchMuroWriteFragment ();
			matchMuroLoginFragment = new MatchMuroLoginFragment ();
		}
		
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{		
			var view = inflater.Inflate (Resource.Layout.LA_MatchMuroTab, null);

			var trans = FragmentManager.BeginTransaction ();
			trans.Add (Resource.Id.groupsFrameLayout, matchMsgListFragment);

			// Assigns and tests in one step. A user counts as signed in when either the username
			// or the profile name in the login config is non-null, and barAdded records which
			// fragment went in.
			if (barAdded = LoginManager.Instance.Config.Username != null || LoginManager.Instance.Config.FacebookProfileName != null)
			{
				trans.Add (Resource.Id.mainFrameLayout, matchMuroBarFragment);
			}
			else
			{
				trans.Add (Resource.Id.mainFrameLayout, matchMuroLoginFragment);
			}
			trans.Commit ();
			return view;
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			var trans = FragmentManager.BeginTransaction ();

			// The fragment removed is the one OnCreateView added, even if the login state changed
			// while the view was showing.
			if (barAdded)
			{
				trans.Remove (matchMuroBarFragment);
			}
			else
			{
				trans.Remove (matchMuroLoginFragment);
			}
			trans.Remove (matchMsgListFragment);
			try
			{
				// CommitAllowingStateLoss lets the removal go through even after the activity has
				// saved its state. Any exception from committing is discarded.
				trans.CommitAllowingStateLoss ();
			}
			catch(Exception)
			{
			}
		}
		#endregion
	}
}
