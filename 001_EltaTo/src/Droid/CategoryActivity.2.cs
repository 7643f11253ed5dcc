using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Support.V4.App;
using Android.Support.V4.View;
using EltaTo.Core;
using com.refractored;
using Android.Views;
using Android.Gms.Ads;
using Android.Widget;

namespace EltaTo.Droid
{
	/// <summary>
	/// Category screen with tabs and a favourite star, driven by the category chosen in
	/// CategoryManager.
	/// </summary>
	[Activity (Label = "Categorías Activity",  ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, Theme="@style/Theme.EltaTo.BackActionBar")]
	public class CategoryActivity : FragmentActivity, IOnTabReselectedListener
	{
		MyCategoryPagerAdapter adapter;
		ViewPager pager;
		PagerSlidingTabStrip tabs;

		int currentid;

		bool fav;
		IMenuItem favIV;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.CategoriaActivity);
			ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_beta_v3));

			// Captured once, so the favourite toggle always applies to the category this screen
			// opened with.
			currentid = CategoryManager.Instance.CurrentCategoryId;

			// Title comes from shared state set by the caller before starting this activity.
			ActionBar.Title = DataManager.Instance.CategoryName;

			fav = CategoryManager.Instance.IsFav();
			LinearLayout rlAds = FindViewById<LinearLayout>(Resource.Id.llAds);

				if(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr == 1)
				{
					//Banners
					AdView adView = new AdView (this);
					adView.AdSize = AdSize.SmartBanner;
					adView.AdUnitId = "ca-app-pub-0000000000000000/0000000000";
					AdRequest.Builder builder = new AdRequest.Builder ();
					adView.LoadAd (builder.Build ());

					
					rlAds.AddView (adView);
				}

			pager = FindViewById<ViewPager>(Resource.Id.pager);
			adapter = new MyCategoryPagerAdapter(SupportFragmentManager);
			tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.tabs);

			pager.Adapter = adapter;
			tabs.SetViewPager(pager);
			var pageMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics);
			pager.PageMargin = pageMargin;
			pager.OffscreenPageLimit = 1;
			tabs.OnTabReselectedListener = this;
		}

		protected override void OnResume()
		{
			base.OnResume();
			EltaToApp.SetCurrentActivity (this);
			// Unsubscribed in OnPause so a paused screen gets no binding callbacks.
			CategoryManager.Instance.CategoryInfoDataBinding += HandleCategoryInfoDidFinishDownloading;
		}

		protected override void OnPause()
		{
			base.OnPause();
			CategoryManager.Instance.CategoryInfoDataBinding -= HandleCategoryInfoDidFinishDownloading;
			ClearReferences();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.main_actionbar, menu);
			favIV = menu.FindItem(Resource.Id.m_refresh);
			//Set fav image
			if(fav)
				favIV.SetIcon(Resource.Drawable.star_nofill);
			else
				favIV.SetIcon(Resource.Drawable.star_fill);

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

		private void ToggleFav()
		{
			fav = !fav;

			//Set fav image
			if (fav)
				favIV.SetIcon (Resource.Drawable.star_nofill);
			else
				favIV.SetIcon (Resource.Drawable.star_fill);

			// Passes the id captured in OnCreate rather than the manager's current one, which may
			// have changed since.
			CategoryManager.Instance.SetCategoryFav (currentid, fav);

			InvalidateOptionsMenu ();
		}

		public void HandleCategoryInfoDidFinishDownloading(object sender, EventArgs e)
		{
			// Posts the updates to the UI thread because the event may come from a background
			// download.
			RunOnUiThread (() => {
				if (adapter.CategoryInfoFragment != null) {
					adapter.CategoryInfoFragment.CategoryInfo = DataManager.Instance.CategoryInfo;
				}

				if (adapter.CategoryTableFragment.ListAdapter != null) {
					adapter.CategoryTableFragment.ListAdapter.Source = DataManager.Instance.Clasificacion;
				}
			});
		}

		public void OnTabReselected(int position)
		{
		}

		void ClearReferences ()
		{
			Android.App.Activity currActivity = EltaToApp.GetCurrentActivity();
			if ((currActivity != null) && currActivity.Equals(this))
				EltaToApp.SetCurrentActivity (null);
		}
	}
}
