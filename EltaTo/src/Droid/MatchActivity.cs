/*
 * Hosts a match screen as six swipeable tabs and keeps them filled with data that MatchManager
 * downloads. OnCreate reads the match id, pr and crest names from the intent into static fields
 * and remembers the current match. It adds a banner ad when the current comunidad's ComunidadPr is
 * 1 and ties the pager to the tab strip. While resumed, the activity is EltaToApp's current
 * activity and is subscribed to MatchManager's download events; the handlers copy DataManager's
 * data into the adapter's fragments on the UI thread. OnPause undoes both.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using EltaTo.Core;
using Android.Runtime;
using Java.Util;
using Android.Media;
using Android.Telephony;
using EltaTo.Droid;
using Android.Support.V4.App;
using Android.Support.V4.View;
using com.refractored;
using Android.Gms.Ads;

namespace EltaTo.Droid
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait,Theme="@style/Theme.EltaTo.BackActionBar")]
	public class MatchActivity : FragmentActivity
	{
		MyMatchPagerAdapter adapter;
		ViewPager pager;
		PagerSlidingTabStrip tabs;

		/// <summary>
		/// These fields are static, so they are shared by every MatchActivity and are overwritten
		/// by whichever one was created last.
		/// </summary>
		public static int currentPr, currentId;
		
		public static string EscLocal,EscVisitante;
		Match match; // this screen's match: another match screen opened from its calendars replaces the global current one

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.frag_match_main);
			
			ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
			
			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetBackgroundDrawable (Resources.GetDrawable (Resource.Drawable.bannerMatchResult));
			
			// A missing id or pr extra leaves the value 0.
			currentId = Intent.GetIntExtra("id", 0);
			currentPr = Intent.GetIntExtra ("pr", 0);
			EscLocal = Intent.GetStringExtra ("escLocal");
			EscVisitante = Intent.GetStringExtra ("escVisitante");
			match = MatchManager.Instance.CurrentMatch;

			// The banner is added only when the current comunidad's ComunidadPr is 1.
			if(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr==1){

				AdView adView= new AdView(this);
				adView.AdSize = AdSize.SmartBanner;
				adView.AdUnitId = "YOUR_AD_UNIT_ID";


				var adParams = new AdRequest.Builder();
				adView.LoadAd(adParams.Build());

				LinearLayout layout = FindViewById<LinearLayout> (Resource.Id.bannerView);
				layout.AddView (adView);


			}
			

			pager = FindViewById<ViewPager> (Resource.Id.pager);
			adapter = new MyMatchPagerAdapter (SupportFragmentManager);
			tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.tabs);
			

			pager.Adapter = adapter;
			
			tabs.SetViewPager (pager);


			var pageMargin = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 4, Resources.DisplayMetrics);
			pager.PageMargin = pageMargin;
			// Only one page on each side of the visible tab is kept with its view.
			pager.OffscreenPageLimit = 1;




		}

		public void OnRestoreInstanceState (Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState (savedInstanceState);

		}



		protected override void OnResume()
		{
			base.OnResume();

			// The adapter's MatchInfoFragment and MatchPorraFragment getters take the activity
			// from EltaToApp and cast it to MatchActivity, so it must be set before they are first
			// read.
			EltaToApp.SetCurrentActivity(this);
			// Subscribing here and unsubscribing in OnPause means only the resumed screen receives
			// the events. Without the unsubscription, the MatchManager singleton would keep
			// calling handlers on paused screens.
			MatchManager.Instance.MatchInfoDidFinishDownloading += HandleMatchInfoDidFinishDownloading;
			MatchManager.Instance.MatchMessagesDidFinishDownloading += HandleMatchMessagesDidFinishDownloading;
			if (MatchManager.Instance.CurrentMatch != match) { // back from another match: make this one current again
				MatchManager.Instance.CurrentMatch = match;
				// Downloads this match's info again, so the tabs stop showing data left over from
				// the other match.
				MatchManager.Instance.GetMatchInfoAsync (match.ComunidadPr, match.MatchId);
			}

		}
		
		protected override void OnPause()
		{
			base.OnPause();
			MatchManager.Instance.MatchInfoDidFinishDownloading -= HandleMatchInfoDidFinishDownloading;
			MatchManager.Instance.MatchMessagesDidFinishDownloading -= HandleMatchMessagesDidFinishDownloading;

			this.ClearReferences();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			return base.OnCreateOptionsMenu (menu);
		}
		
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId)
			{
			case Android.Resource.Id.Home:
				// The action bar Up button behaves the same as the Back key.
				OnBackPressed();
				
				return true;
				
			default:
				return base.OnOptionsItemSelected(item);
			}
		}


		
		private void HandleMatchInfoDidFinishDownloading (object sender, EventArgs e)
		{
			
			// The views are touched inside RunOnUiThread, so the update runs on the UI thread
			// whichever thread raised the event.
			RunOnUiThread(() => 
			              {
				              if (adapter.MatchInfoFragment != null)
				              {
					              adapter.MatchInfoFragment.MatchInfo = DataManager.Instance.MatchInfo;
					              
				              }
				              // Reading these adapter properties creates the fragment if it does
				              // not exist yet. The ListAdapter checks skip any fragment whose list
				              // has not been set up.
				              if (adapter.CalendarioLocalListFragment.ListAdapter != null) 
				              {
					              adapter.CalendarioLocalListFragment.ListAdapter.Source = DataManager.Instance.CalendarioLocal;
				              }
				              
				              if(adapter.CalendarioVisitanteListFragment.ListAdapter != null)
					              adapter.CalendarioVisitanteListFragment.ListAdapter.Source = DataManager.Instance.CalendarioVisitante;

				              if(adapter.CategoryTableFragment.ListAdapter != null)
					              adapter.CategoryTableFragment.ListAdapter.Source = DataManager.Instance.Clasificacion;

			              });
			
		}
		
		
		private void HandleMatchMessagesDidFinishDownloading (object sender, EventArgs e)
		{
			

			RunOnUiThread(() =>
			              {
				              if (adapter.MatchMuroFragment.MatchMsgListFragment != null)
				              {
					              adapter.MatchMuroFragment.MatchMsgListFragment.ListAdapter.Source = DataManager.Instance.MatchMessages;


					              try
					              {
						              // Selecting index Count moves the list to its end so the
						              // newest messages show. Any exception from this is ignored.
						              adapter.MatchMuroFragment.MatchMsgListFragment.SetSelection (DataManager.Instance.MatchMessages.Count);
		

							}
							catch (Exception)
							{
							}
							

						}
					});
					
				}
		
		
		
		/// <summary>
		/// The reference is cleared only while this activity is still the one registered, so a
		/// screen that registered itself later stays current.
		/// </summary>
		private void ClearReferences()
		{
			
			var currentActivity = EltaToApp.GetCurrentActivity();
			if (currentActivity != null && currentActivity.Equals(this))
				EltaToApp.SetCurrentActivity(null);
		}
		
		
	}
	
	
}
