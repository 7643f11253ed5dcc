/*
 * Shows one club in two swipeable pages, taking the club's id, pr, name, fav flag and escudo from
 * the starting Intent. Club info reaches the pages at once in OnCreate when DataManager already
 * holds it. Otherwise it arrives later through ClubManager's download event, which is subscribed
 * only between OnResume and OnPause. The star in the action bar runs a flag toggle and dialogs
 * that save the club's state through ClubManager and its teams' state through TeamManager.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Gms.Ads;
using Android.Support.V4.App;
using Android.Support.V4.View;
using com.refractored;
using EltaTo.Core;


namespace EltaTo.Droid
{
	[Activity(Label = "ClubActivity", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.EltaTo.BackActionBar")]		
	public class ClubActivity : FragmentActivity, IOnTabReselectedListener {

		MyClubPagerAdapter adapter;
		ViewPager pager;
		PagerSlidingTabStrip tabs;

		/// <summary>
		/// These are static, so they are shared by every instance and readable from other classes.
		/// clubId, currentPr and escudo are overwritten by each OnCreate.
		/// </summary>
		public static int currentPr;
		public static int currentId;

		public static int clubId;
		public static String escudo;
		bool fav;

		IMenuItem favIV;

		string[] teams;
		bool[] teamsChecked;
		AlertDialog dialog;

		// ---------- Activity life-cycle methods ----------- //
		protected override void OnCreate (Bundle bundle) {
			base.OnCreate(bundle);
			SetContentView (Resource.Layout.Club);

			this.ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
			this.ActionBar.SetDisplayHomeAsUpEnabled(true);
			this.ActionBar.SetBackgroundDrawable (Resources.GetDrawable (Resource.Drawable.action_bar));


			pager = FindViewById<ViewPager> (Resource.Id.pager);
			adapter = new MyClubPagerAdapter (this.SupportFragmentManager);	

			tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.tabs);

			// Set up our adapter
			pager.Adapter = adapter;
			tabs.SetViewPager (pager);

			clubId = this.Intent.GetIntExtra ("id", 0);
			currentPr = this.Intent.GetIntExtra ("pr", 0);
			ActionBar.Title = this.Intent.GetStringExtra ("name");

			fav = Intent.GetBooleanExtra ("fav", false);
			escudo = this.Intent.GetStringExtra ("escudo");

			// The ad banner is added only when the current community's ComunidadPr equals 1.
			if (ComunidadesManager.Instance.CurrentComunidad.ComunidadPr == 1) {	
				AdView adView = new AdView (this);
				adView.AdSize = AdSize.SmartBanner;
				adView.AdUnitId = "ca-app-pub-0000000000000000/0000000000";

				var requestbuilder = new AdRequest.Builder();
				adView.LoadAd(requestbuilder.Build());

				LinearLayout layout = FindViewById<LinearLayout> (Resource.Id.linear_bot);
				layout.AddView (adView);
			}

			// A name longer than 7 characters is loaded into the image view; a shorter one leaves
			// the layout's own image.
			if (escudo.Length > 7) {
				ImageView iv = FindViewById<ImageView> (Resource.Id.escudo);
				iv.SetUrlDrawable ("http://www.images.example/fotos/" + escudo);
			}
			TextView nameTv = FindViewById<TextView> (Resource.Id.nameTv);
			nameTv.Text = this.Intent.GetStringExtra ("name");

			// Workaround for black lines that can sometimes appear around the viewpager when using paging animaions
			var pageMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics);
			pager.PageMargin = pageMargin;				

			// With only two pages, a limit of 2 keeps both fragments alive while swiping.
			pager.OffscreenPageLimit = 2;

			tabs.OnTabReselectedListener = this;

			// When ClubInfo is still null, the pages stay empty until
			// HandleClubInfoDidFinishDownloading fills them.
			if (DataManager.Instance.ClubInfo != null) {
				adapter.ClubInfoFragment.ClubInfo = DataManager.Instance.ClubInfo;

				adapter.ClubInfoTeamsFragment.Source = DataManager.Instance.Equipos;
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Code that calls EltaToApp.GetCurrentActivity gets this activity while it is resumed.
			EltaToApp.SetCurrentActivity (this);
			ClubManager.Instance.ClubInfoDidFinishDownloading += HandleClubInfoDidFinishDownloading;
		}

		protected override void OnPause() {
			base.OnPause();
			// Unsubscribing here pairs with OnResume, so resuming again does not attach the
			// handler twice.
			ClubManager.Instance.ClubInfoDidFinishDownloading -= HandleClubInfoDidFinishDownloading;
			ClearReferences ();
		}

		// ---------- Methods to display interface -----------  

		public override bool OnCreateOptionsMenu (IMenu menu) {				

			MenuInflater.Inflate(Resource.Menu.club, menu);
			favIV = menu.FindItem (Resource.Id.favorite);

			// The icon follows fav, and every InvalidateOptionsMenu call rebuilds the menu. The
			// star shown therefore reflects the flag's value at that moment.
			if (fav) {
				favIV.SetIcon (Resource.Drawable.ic_action_important_p);
			} else {
				favIV.SetIcon (Resource.Drawable.ic_action_important);
			}

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item) {
			switch (item.ItemId) {
				// Respond to the action bar's Up/Home button
				case Android.Resource.Id.Home:
					this.OnBackPressed ();
					return true;
				case Resource.Id.favorite:
					ToggleFav ();
					return true;
					
				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// The flag flips first; a follow is saved straight away, before the teams dialog gets an
		/// answer, and an unfollow waits for the remove dialog, whose "Cancelar" keeps the club.
		/// </summary>
		void ToggleFav(){
			fav = !fav;						

			if (fav) { 
				favIV.SetIcon (Resource.Drawable.ic_action_important_p);
				ShowTeamsDialog ();
			} else {	
				ShowRemoveDialog ();
			}

			favIV.SetIcon (Resource.Drawable.ic_action_important);

			if (fav) ClubManager.Instance.SetFav (clubId, currentPr, fav);
			InvalidateOptionsMenu ();
		}

		void ShowTeamsDialog(){
			// teams and teamsChecked are index-aligned with DataManager.Instance.Equipos, and each
			// label reads "NombreCategoria, Name". Every entry starts checked, so pressing OK
			// without changes passes an all-true array to SetFavFromClub.
			teams = new string[DataManager.Instance.Equipos.Count];
			teamsChecked = new bool[DataManager.Instance.Equipos.Count];

			int i = 0;
			foreach (var t in DataManager.Instance.Equipos) {
				teams [i] = t.NombreCategoria + ", " + t.Name;
				teamsChecked [i] = true;
				i++;
			}

			var builder = new AlertDialog.Builder (this);

			builder.SetTitle ("Equipos");
			builder.SetMultiChoiceItems(teams, teamsChecked, MultiTeamListClicked);
			builder.SetPositiveButton ("OK", OkTeamsClicked);

			dialog = builder.Create();
			dialog.Show();
		}
		void MultiTeamListClicked(object sender, DialogMultiChoiceClickEventArgs e)
		{	
			// e.Which is the tapped row's index in teams, so the flag at that index tracks its
			// checkbox.
			teamsChecked[e.Which] = e.IsChecked;
		}
		void OkTeamsClicked(object sender, DialogClickEventArgs e)
		{
			TeamManager.Instance.SetFavFromClub (teamsChecked);
		}

		void ShowRemoveDialog(){

			var builder = new AlertDialog.Builder (this);

			builder.SetTitle ("Dejar de seguir");
			builder.SetMessage ("¿ Estás seguro de dejar de seguir al " + this.Intent.GetStringExtra ("name") + " ? En ese caso, elije si quieres dejar de seguir también a sus equipos.");
			builder.SetPositiveButton ("Quitar equipos", OkRemoveClicked);
			builder.SetNeutralButton ("Dejar equipos", NeutralRemoveClicked);
			builder.SetNegativeButton ("Cancelar", CancelRemoveClicked);

			dialog = builder.Create();
			dialog.Show();
		}
		/// <summary>
		/// After the teams are removed, the neutral handler runs to save the club with fav already
		/// false.
		/// </summary>
		void OkRemoveClicked(object sender, DialogClickEventArgs e)
		{
			TeamManager.Instance.RemoveFavFromClub ();
			NeutralRemoveClicked (this, null);

		}
		void NeutralRemoveClicked(object sender, DialogClickEventArgs e)
		{	
			favIV.SetIcon (Resource.Drawable.ic_action_important);
			ClubManager.Instance.SetFav (clubId, currentPr, fav);
			InvalidateOptionsMenu ();
		}
		/// <summary>
		/// Nothing was saved when the flag flipped to false, so restoring it and redrawing the menu
		/// is all Cancelar needs.
		/// </summary>
		void CancelRemoveClicked(object sender, DialogClickEventArgs e)
		{			
			fav = true;
			InvalidateOptionsMenu ();
		}

		void HandleClubInfoDidFinishDownloading (object sender, EventArgs e)
		{
			// RunOnUiThread moves the page updates onto the UI thread, where views must be
			// changed.
			RunOnUiThread (() => {
				adapter.ClubInfoFragment.ClubInfo = DataManager.Instance.ClubInfo;
				adapter.ClubInfoTeamsFragment.Source = DataManager.Instance.Equipos;
			});
		}

		// ---------------- IOnTabReselectedListener ---------------- //
		public void OnTabReselected (int position){
		}

		void ClearReferences(){
			var currentActivity = EltaToApp.GetCurrentActivity();
			// The current activity is cleared only if it is still this one. An activity that has
			// since registered itself keeps its entry.
			if (currentActivity != null && currentActivity.Equals(this))
				EltaToApp.SetCurrentActivity (null);
		}

	}
}
