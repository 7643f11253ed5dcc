/*
 * Shows one category as tabbed pages in a ViewPager. The intent supplies the category id, the
 * community number, the name and the favourite flag. If DataManager already holds a non-empty
 * calendar, the page fragments' adapters are filled at once. While the activity is resumed, it
 * listens to CategoryManager's download events, refreshing those adapters on success and closing
 * on failure. The action-bar star flips fav and writes it through CategoryManager.SetFav. OnResume
 * registers the activity as EltaToApp's current activity, and OnPause clears it again only if it
 * is still this one.
 */
using System;
using EltaTo.Core;
using EltaTo;
using Android.App;
using Android.Support.V4.View;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using com.refractored;
using Android.Gms.Ads;
using Android.Gms.Analytics;
using Android.Content.PM;

namespace EltaTo.Droid
{
	/// <summary>
	/// NoHistory = false keeps this screen on the back stack, so Home/up can return to it. The
	/// screen is locked to portrait.
	/// </summary>
	[Activity (Label = "CategoryActivity", Theme = "@style/Theme.EltaTo.BackActionBar", NoHistory = false, ScreenOrientation = ScreenOrientation.Portrait)]					
	public class CategoryActivity : Android.Support.V4.App.FragmentActivity, IOnTabReselectedListener
	{
		MyCategoryPagerAdapter adapter;
		ViewPager pager;
		PagerSlidingTabStrip tabs;
		/// <summary>
		/// This screen's category, from the intent; each screen keeps its own.
		/// </summary>
		public int currentPr, currentId, catId;
		/// <summary>
		/// Starts from the intent's "fav" extra, is flipped by ToggleFav and decides which star
		/// icon is shown.
		/// </summary>
		bool fav;
		/// <summary>
		/// Set in OnCreateOptionsMenu; ToggleFav relies on it, which works because the toggle is
		/// only reached from that menu.
		/// </summary>
		IMenuItem favIV;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.activity_category);
			ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetBackgroundDrawable (Resources.GetDrawable (EltaTo.Droid.Resource.Drawable.cajonz));
			
			pager = FindViewById<ViewPager> (Resource.Id.pager);
			
			// Uses the support fragment manager because the pager's pages are support-library
			// fragments.
			adapter = new MyCategoryPagerAdapter (SupportFragmentManager);
			
			tabs = FindViewById<PagerSlidingTabStrip> (Resource.Id.tabs);
			
			pager.Adapter = adapter;
			// The tab strip reads its titles from the pager's adapter, so pager.Adapter must be
			// assigned first.
			tabs.SetViewPager (pager);
			// Missing extras fall back to 0; the name is also copied into DataManager for other
			// code to read.
			catId = this.Intent.GetIntExtra ("id", 0);
			currentPr = this.Intent.GetIntExtra ("pr", 0);
			this.ActionBar.Title = this.Intent.GetStringExtra ("name");
			DataManager.Instance.CategoryName = this.Intent.GetStringExtra ("name");

			fav = this.Intent.GetBooleanExtra ("fav", false);
			
			// The banner is added only when the current community's ComunidadPr is 1.
			if (ComunidadesManager.Instance.CurrentComunidad.ComunidadPr == 1) {
				var admobView = new AdView (this);
				admobView.AdSize = AdSize.SmartBanner;
				admobView.AdUnitId = "ca-app-pub-0000000000000000/0000000000";
				var admobRequest = new AdRequest.Builder ();
				admobView.LoadAd (admobRequest.Build ());
				var contenedor = FindViewById<LinearLayout> (Resource.Id.banner_content);
				contenedor.AddView (admobView);
			}
			
			// Converts 4 dp to pixels: on a screen with density 2.0 this gives 8 px between pages.
			var px = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 4, Resources.DisplayMetrics);
			pager.PageMargin = px;
			// Keeps one page on each side of the visible one alive, so neighbouring tabs keep
			// their fragments.
			pager.OffscreenPageLimit = 1;

			tabs.OnTabReselectedListener = this;
			
			
			// Fills the adapters right away only when the calendar, table and teams adapters all
			// exist and a calendar is already loaded; the porra adapter is optional. Otherwise the
			// data arrives through HandleCategoryInfoDidFinishDownloading.
			if (adapter.CalendarioListFragment.ListAdapter != null && adapter.CategoryTableFragment.ListAdapter != null && adapter.CategoryEquiposFragment.ListAdapter != null && DataManager.Instance.Calendario != null && DataManager.Instance.Calendario.Count > 0) {
				
				adapter.CalendarioListFragment.ListAdapter.Source = DataManager.Instance.Calendario;
				adapter.CategoryTableFragment.ListAdapter.Source = DataManager.Instance.Clasificacion;
				adapter.CategoryEquiposFragment.ListAdapter.Source = DataManager.Instance.Equipos;
				if (adapter.CategoryPorraPtsFragment.ListAdapter != null) adapter.CategoryPorraPtsFragment.ListAdapter.Source = DataManager.Instance.PtsPorra;
			}

		}

		protected override void OnResume ()
		{
			base.OnResume ();
			EltaToApp.SetCurrentActivity (this);
			
			// These subscriptions are matched by the removals in OnPause, so the handlers never
			// run for a paused screen and never pile up across resumes.
			CategoryManager.Instance.CategoryInfoDidFinishDownloading += HandleCategoryInfoDidFinishDownloading;
			CategoryManager.Instance.CategoryInfoFailDownloading += HandleCategoryInfoFailDownloading;	
		}

		protected override void OnPause ()
		{
			base.OnPause ();

			CategoryManager.Instance.CategoryInfoDidFinishDownloading -= HandleCategoryInfoDidFinishDownloading;
			CategoryManager.Instance.CategoryInfoFailDownloading -= HandleCategoryInfoFailDownloading;
			
			ClearReferences ();
		}
		
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			this.MenuInflater.Inflate (Resource.Menu.category_actions, menu);
			
			favIV = menu.FindItem (Resource.Id.action_fav);
			if (fav == true) {
				favIV.SetIcon (Resource.Drawable.ic_action_be_fav);
			} else {
				favIV.SetIcon (Resource.Drawable.ic_action_be_unfav);
			}
			return base.OnCreateOptionsMenu (menu);
		}
		
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Android.Resource.Id.Home:
				this.OnBackPressed ();
				return true;
			case Resource.Id.action_fav:
				ToggleFav ();
				return true;
			default:
				return base.OnOptionsItemSelected (item);
			}
		}
		
		void ToggleFav ()
		{
			fav = !fav;
			if (fav == true) {
				favIV.SetIcon (Resource.Drawable.ic_action_be_fav);
			} else {
				favIV.SetIcon (Resource.Drawable.ic_action_be_unfav);
			}
			// Saves the new state for this category and community. InvalidateOptionsMenu makes
			// Android call OnCreateOptionsMenu again, which sets the icon from fav once more.
			CategoryManager.Instance.SetFav(catId, currentPr, fav);
			this.InvalidateOptionsMenu ();
		}
		
		void HandleCategoryInfoDidFinishDownloading (object sender, EventArgs e)
		{
			// The adapters are changed inside RunOnUiThread because they back on-screen lists and
			// the event may arrive on another thread. Each adapter is checked for null because a
			// page fragment that has not been created yet has none.
			RunOnUiThread (delegate {
				
				
				if (adapter.CalendarioListFragment.ListAdapter != null) {
					adapter.CalendarioListFragment.ListAdapter.Source = DataManager.Instance.Calendario;
				}
				if (adapter.CategoryTableFragment.ListAdapter != null) {
					adapter.CategoryTableFragment.ListAdapter.Source = DataManager.Instance.Clasificacion;
				}
				if (adapter.CategoryEquiposFragment.ListAdapter != null) {
					adapter.CategoryEquiposFragment.ListAdapter.Source = DataManager.Instance.Equipos;
				}
				if (adapter.CategoryPorraPtsFragment.ListAdapter != null) {
					adapter.CategoryPorraPtsFragment.ListAdapter.Source = DataManager.Instance.PtsPorra;
				}
			});
			
		}
		
		void HandleCategoryInfoFailDownloading (object sender, EventArgs e)
		{
			// On failure the user sees a toast and the screen closes.
			RunOnUiThread (delegate {
				Toast.MakeText (this, "Categoría no disponible", ToastLength.Long).Show ();
				this.Finish ();
			});	
		}

		public void OnTabReselected (int position)
		{
			Toast.MakeText (this, "Tab reselected: " + position, ToastLength.Short).Show ();
		}
		
		private void ClearReferences ()
		{
			Activity currActivity = EltaToApp.GetCurrentActivity ();
			// Clears the global only if it still points at this activity, so an activity that has
			// since registered itself is not cleared.
			if (currActivity != null && currActivity.Equals (this))
				EltaToApp.SetCurrentActivity (null);
		}
	}
}
