/*
 * Shows a bar with a single login link in the match wall when no user is signed in. Tapping the
 * link opens LoginActivity. The click handler is attached when the view is created and removed
 * when it is destroyed.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using Android.Content;
using EltaTo.Droid;

namespace EltaTo.Droid
{
	public class MatchMuroLoginFragment : Android.Support.V4.App.Fragment
	{

		private class MatchMuroLoginFragmentViewProperties
		{
			private readonly View _view;
			
			public MatchMuroLoginFragmentViewProperties (View view)
			{
				_view = view;
			}
			
			public TextView TVLogin
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TVLogin); }
			}
		}

		

		private MatchMuroLoginFragmentViewProperties ViewProperties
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
			var view = inflater.Inflate (Resource.Layout.LA_MatchMuroLoginBar, null);
			ViewProperties = new MatchMuroLoginFragmentViewProperties (view);
			ViewProperties.TVLogin.Click += HandleLoginClick;
			return view;
		}

		private void HandleLoginClick (object sender, EventArgs e)
		{
			Intent loginIntent = new Intent (EltaToApp.GetCurrentActivity (), typeof(LoginActivity));
			// NewTask combined with ClearTask starts the login screen in a fresh task after
			// finishing every activity of the existing one, so going back does not return to this
			// match.
			loginIntent.AddFlags (ActivityFlags.NewTask | ActivityFlags.ClearTask);
			StartActivity (loginIntent);
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			ViewProperties.TVLogin.Click -= HandleLoginClick;
		}
	}
}
