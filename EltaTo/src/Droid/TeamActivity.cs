/*
 * Hosts the team screen: a tab strip over a ViewPager with team info, calendar and standings
 * pages, an optional banner, and a star menu item that marks the team as a favourite. OnCreate
 * reads the team from the intent or TeamManager and builds the pager. OnResume registers the
 * activity as current and listens for TeamManager's download event, and OnPause undoes both. When
 * a download finishes, the handler copies DataManager's team info, calendar and standings into the
 * pages on the UI thread.
 */
using Android.App;
using EltaTo.Core;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using com.refractored;
using Android.Widget;
using Android.Gms.Ads;
using System;

namespace EltaTo.Droid
{
	[Activity (Label = "TeamActivity", ScreenOrientation= ScreenOrientation.Portrait, Theme="@style/Theme.EltaTo.BackActionBar")]
	public class TeamActivity : FragmentActivity, IOnTabReselectedListener
	{

		MyTeamPagerAdapter adapter;
		ViewPager pager;
		PagerSlidingTabStrip tabs;

		/// <summary>
		/// Static, so other code can read the ids of the team screen created last.
		/// </summary>
		public static int currentPr;
		public static int currentId;
		bool fav;
		IMenuItem favIV;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.TeamActivity);
			ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_beta_v3));

			// Callers such as the club teams table pass no "name" extra, so the title falls back
			// to TeamManager's current team.
			ActionBar.Title = Intent.GetStringExtra ("name") ?? TeamManager.Instance.CurrentTeam.Name;
			currentId = Intent.GetIntExtra ("id", 0);
			currentPr = Intent.GetIntExtra ("pr", 0);

			fav = TeamManager.Instance.IsFav();

			//Banners

			if(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr == 1)
			{
				// The banner is added only when the current community's ComunidadPr is 1.
				AdView adView = new AdView(this);
				adView.AdSize = AdSize.SmartBanner;
				adView.AdUnitId = "ca-app-pub-0000000000000000/0000000000";
				AdRequest.Builder builder = new AdRequest.Builder ();
				adView.LoadAd(builder.Build());

				LinearLayout rlAds = FindViewById<LinearLayout>(Resource.Id.llAds);
				rlAds.AddView(adView);
			}

			pager = FindViewById<ViewPager>(Resource.Id.pager);
			adapter = new MyTeamPagerAdapter(SupportFragmentManager);
			tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.tabs);

			pager.Adapter = adapter;
			tabs.SetViewPager(pager);
			// Converts 4 dp to pixels for this screen; at density 2.0 that gives 8 px.
			var pageMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics);
			pager.PageMargin = pageMargin;
			// Keeps one page on each side of the visible one alive, so on the middle tab all three
			// pages stay created.
			pager.OffscreenPageLimit = 1;
			tabs.OnTabReselectedListener = this;
		}

		protected override void OnResume()
		{
			base.OnResume();
			EltaToApp.SetCurrentActivity(this);
			// Subscribed here and removed in OnPause, so the handler runs only while this screen
			// is in front and the subscription does not outlive it.
			TeamManager.Instance.TeamInfoDidFinishDownloading += HandleTeamInfoDidFinishDownloading;
		}

		protected override void OnPause()
		{
			base.OnPause();
			TeamManager.Instance.TeamInfoDidFinishDownloading -= HandleTeamInfoDidFinishDownloading;
			ClearReferences();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.main_actionbar, menu);
			// The item with id m_refresh serves as the favourite star, and its icon follows fav.
			favIV = menu.FindItem(Resource.Id.m_refresh);
			//Set fav image
			if(fav)
				favIV.SetIcon(Resource.Drawable.star_fill);
			else
				favIV.SetIcon(Resource.Drawable.star_nofill);

			return base.OnCreateOptionsMenu(menu); 
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch(item.ItemId)
			{
			case Android.Resource.Id.Home:
				OnBackPressed ();
				return true;
			case Resource.Id.m_refresh:
				ToggleFav ();
				return true;
			default:
				return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// Flips fav, updates the icon and stores the new state through TeamManager.
		/// InvalidateOptionsMenu makes Android rebuild the menu, and OnCreateOptionsMenu reads fav
		/// again, which keeps the icon in step.
		/// </summary>
		private void ToggleFav()
		{
			fav = !fav;

			//Set fav image
			if (fav)
				favIV.SetIcon (Resource.Drawable.star_fill);
			else
				favIV.SetIcon (Resource.Drawable.star_nofill);

			TeamManager.Instance.SetFav (fav);

			InvalidateOptionsMenu ();
		}

		/// <summary>
		/// The event may be raised off the UI thread, so the pages are updated inside
		/// RunOnUiThread. Lists whose adapter does not exist yet are skipped.
		/// </summary>
		private void HandleTeamInfoDidFinishDownloading (object sender, EventArgs e)
		{
			RunOnUiThread (() =>
				{
					if (adapter.TeamInfoFragment != null) {
						adapter.TeamInfoFragment.TeamInfo = DataManager.Instance.TeamInfo;
					}
					if (adapter.CalendarioListFragment.ListAdapter != null) {
						adapter.CalendarioListFragment.ListAdapter.Source = DataManager.Instance.Calendario;
					}
					if (adapter.CategoryTableFragment.ListAdapter != null) {
						adapter.CategoryTableFragment.ListAdapter.Source = DataManager.Instance.Clasificacion;
					}
				});
		}

		/// <summary>
		/// Reselecting a tab does nothing.
		/// </summary>
		public void OnTabReselected(int position)
		{
		}

		/// <summary>
		/// Clears the global current activity only if it is still this one, so another activity
		/// that has already registered itself stays current.
		/// </summary>
		void ClearReferences ()
		{
			Android.App.Activity currActivity = EltaToApp.GetCurrentActivity();
			if ((currActivity != null) && currActivity.Equals(this))
				EltaToApp.SetCurrentActivity (null);
		}
	}
}
