/*
 * Provides the message input bar of the match wall. The send image posts the typed text through
 * MatchManager.AddMatchMessage, then either clears the field or shows the returned error as a long
 * toast. The click handler is attached and detached with the view.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using Android.Content;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Security;
using EltaTo.Droid;
using EltaTo;

namespace EltaTo
{
	public class MatchMuroWriteFragment : Android.Support.V4.App.Fragment
	{
		private class MatchMuroWriteFragmentViewProperties
		{
			private readonly View _view;

			public MatchMuroWriteFragmentViewProperties (View view)
			{
				_view = view;
			}

			public EditText ETChat
			{
				get { return _view.FindViewById<EditText> (Resource.Id.ETChat); }
			}

			public ImageView IVSendChat
			{
				get { return _view.FindViewById<ImageView> (Resource.Id.IVSendChat); }
			}
		}

		private MatchMuroWriteFragmentViewProperties ViewProperties
		{
			get;
			set;
		}


		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.LA_MatchMuroWriteBar, null);
			ViewProperties = new MatchMuroWriteFragmentViewProperties (view);
			ViewProperties.IVSendChat.Click += HandleSendClick;
			return view;
		}


		private void HandleSendClick (object sender, EventArgs e)
		{
			// Empty input is ignored. AddMatchMessage returns an empty string on success and error
			// text otherwise. The field is cleared only on success, so a failed message stays in
			// the box.
			if (ViewProperties.ETChat.Text.Length > 0)
			{
				string muroStatus = MatchManager.Instance.AddMatchMessage (ViewProperties.ETChat.Text);
				if (muroStatus != "")
				{
					ShowError (muroStatus);
				}
				else
				{
					ViewProperties.ETChat.Text = "";
				}
			}
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			ViewProperties.IVSendChat.Click -= HandleSendClick;
		}

		private void ShowError (string error)
		{
			// Uses the app's current activity as the toast context rather than this fragment's
			// own.
			Toast.MakeText (EltaToApp.GetCurrentActivity (), error, ToastLength.Long).Show ();
		}
	}
}
