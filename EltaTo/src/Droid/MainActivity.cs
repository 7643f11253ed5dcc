/*
 * Hosts the main screen: a navigation drawer whose entries either put a fragment into
 * content_frame or launch an outside intent, an ad banner for one community, and an action bar
 * background chosen by the current community. The five list fragments are static singletons, so
 * each MainActivity instance shows the same instances. OnResume registers this activity with
 * EltaToApp, subscribes to ComunidadesManager and CategoryManager events and points every existing
 * fragment adapter's Source at the managers' current lists; OnPause removes those subscriptions
 * and the registration again. The event handlers swap adapter sources as lists change, and the
 * Start*Activity methods begin an async load on a manager before opening the detail activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Android.Gms.Ads;
using EltaTo.Core;

namespace EltaTo.Droid
{
    [Activity (Label = "EltaTo", Icon = "@drawable/icon", Theme = "@style/Theme.EltaTo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// -1 means no fragment is shown yet, so the first SelectItem(0) always reaches the switch.
        /// </summary>
        private int currentFragmentPos = -1;
        AdView ad;

        #region Drawer
        private DrawerLayout _drawer;
        private MyActionBarDrawerToggle _drawerToggle;
        private ListView _drawerList;
        private string[] _drawerTitles;        
        private string _drawerTitle;
        private string _title;

        private int count = 1;
        /// <summary>
        /// Created once per process and shared by every MainActivity instance; they outlive
        /// activity recreation, so their adapters may already exist when a new instance resumes.
        /// </summary>
        private static readonly  CategoriesFragment _categoriesListFragment = new CategoriesFragment();
        private static readonly FavCategoriesFragment _categoriesFavListFragment = new FavCategoriesFragment();
        private static readonly FavClubsFragment _clubsFavListFragment = new FavClubsFragment();
        private static readonly FavTeamsFragment _teamsFavListFragment = new FavTeamsFragment();
        private static readonly ClubsFragment _clubListFragment = new ClubsFragment();

        public static FavCategoriesFragment CategoriesFavListFragment
        {
            get{
                return _categoriesFavListFragment; }
        }
        public static FavClubsFragment ClubsFavListFragment
        {
            get{
                return _clubsFavListFragment; }
        }
        public static FavTeamsFragment TeamsFavListFragment
        {
            get{
                return _teamsFavListFragment; }
        }
        public static CategoriesFragment CategoriesListFragment
        {
            get{
                return _categoriesListFragment; }
        }
        public static ClubsFragment ClubsListFragment
        {
            get{
                return _clubListFragment; }
        }
        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            SetContentView (Resource.Layout.MYPRINCIPAL);
            // The banner is built and added to frameLayoutAd only when ComunidadPr is 1; otherwise
            // ad stays null.
            if (EltaTo.Core.ComunidadesManager.Instance.CurrentComunidad.ComunidadPr == 1) {
            	ad = new AdView (this);
            	ad.AdSize = AdSize.SmartBanner;
                ad.AdUnitId ="ca-app-pub-0000000000000000/0000000000";
            	var adRequestBuilder = new AdRequest.Builder ();
               	ad.LoadAd (adRequestBuilder.Build ());
               	var layout = FindViewById<FrameLayout> (Resource.Id.frameLayoutAd);
            	layout.AddView (ad);
            }
            
            _title = _drawerTitle = Title;
            // The drawer entries come from planets_array, and their order has to match the case
            // numbers 0 to 8 in SelectItem.
            _drawerTitles = Resources.GetStringArray (Resource.Array.planets_array);
            _drawer = FindViewById<DrawerLayout> (Resource.Id.drawerLayout);
            _drawerList = FindViewById<ListView> (Resource.Id.left_drawer);

            // set a custom shadow that overlays the main content when the drawer opens
            _drawer.SetDrawerShadow (Resource.Drawable.drawer_shadow, (int)GravityFlags.Start);
            // set up the drawer's list view with items and click listener
            _drawerList.Adapter = new ArrayAdapter<string> (this,
                Resource.Layout.DrawerListItem, _drawerTitles);

            _drawerList.ItemClick += (sender, args) => SelectItem(args.Position);

           
            // enable ActionBar app icon to behave as action to toggle nav drawer
            ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
            ActionBar.SetDisplayHomeAsUpEnabled (true);
            ActionBar.SetHomeButtonEnabled (true);

            // The drawable is looked up by name, so ComunidadPr 3 gives ab_bg_3; GetIdentifier
            // returns 0 when no drawable has that name, so every community number needs a matching
            // drawable.
            int resID = Resources.GetIdentifier("ab_bg_"+ EltaTo.Core.ComunidadesManager.Instance.CurrentComunidad.ComunidadPr, "drawable", this.PackageName);
            this.ActionBar.SetBackgroundDrawable(Resources.GetDrawable (resID));
            _drawerToggle = new MyActionBarDrawerToggle(
                this,                           /* host Activity */
                _drawer,                  /* DrawerLayout object */
                Resource.Drawable.ic_drawer,    /* nav drawer image to replace 'Up' caret */
                Resource.String.drawer_open,    /* "open drawer" description for accessibility */
                Resource.String.drawer_close    /* "close drawer" description for accessibility */
            );


            // Opening or closing the drawer invalidates the options menu, which leads Android to
            // call OnPrepareOptionsMenu again.
            _drawerToggle.DrawerClosed += (object sender, ActionBarDrawerEventArgs e) =>
            {
                // creates call to onPrepareOptionsMenu()
                InvalidateOptionsMenu();
            };
            _drawerToggle.DrawerOpened += (object sender, ActionBarDrawerEventArgs e) =>
            {
                // creates call to onPrepareOptionsMenu()
                InvalidateOptionsMenu();
            };

            // Set the drawer toggle as the DrawerListener
            _drawer.SetDrawerListener(_drawerToggle);

            // Only a fresh start selects position 0 (favourite categories); after recreation the
            // FragmentManager restores the fragment that was in content_frame.
            if (savedInstanceState == null) {
            		EltaToApp.SetCurrentActivity(this);
                    SelectItem(0);

            }

        }


        #endregion

        protected override void OnResume ()
        {
            base.OnResume ();
            // Registering on every resume pairs with ClearReferences in OnPause, so the app's
            // current activity points here only while this screen is in the foreground.
            EltaToApp.SetCurrentActivity(this);
            // Each += here has a matching -= in OnPause; without it the singleton managers would
            // keep calling handlers on a paused activity.
            EltaTo.Core.ComunidadesManager.Instance.ChangedComunidad += HandleChangedComunidad;
            EltaTo.Core.CategoryManager.Instance.CategoryListDidFinishDownloading += HandleCategoryListDidFinishDownloading;
            EltaTo.Core.CategoryManager.Instance.CategoryListUpdated += HandleCategoryListUpdated;
            EltaTo.Core.CategoryManager.Instance.CategoryFavListUpdated += HandleFavCategoryListUpdated;

			// An adapter is null until its fragment has built it; each adapter that exists is
			// pointed at the managers' current list for its fragment.
			if (CategoriesFavListFragment.ListAdapter != null) {
				CategoriesFavListFragment.ListAdapter.Source = EltaTo.Core.CategoryManager.Instance.CurrentFavCategoryList;
			}
			if (ClubsFavListFragment.ListAdapter != null) {
				ClubsFavListFragment.ListAdapter.Source = EltaTo.Core.ClubManager.Instance.CurrentFavClubList;
			}
			if (TeamsFavListFragment.ListAdapter != null) {
				TeamsFavListFragment.ListAdapter.Source = EltaTo.Core.TeamManager.Instance.CurrentFavTeamList;
			}
            if (ClubsListFragment.ListAdapter != null)
            {
                ClubsListFragment.ListAdapter.Source = EltaTo.Core.ClubManager.Instance.CurrentClubList;
            }
			if (CategoriesListFragment.ListAdapter != null) {
				CategoriesListFragment.ListAdapter.Source = EltaTo.Core.CategoryManager.Instance.AllCurrentCategoryList;
			}
		}

		void HandleCategoryListUpdated (object sender, EventArgs e)
		{
			// The source is set inside RunOnUiThread, so the event may be raised from any thread.
			RunOnUiThread (() => {
				if (CategoriesListFragment.ListAdapter != null) CategoriesListFragment.ListAdapter.Source = EltaTo.Core.CategoryManager.Instance.AllCurrentCategoryList;
			});
		}
		void HandleFavCategoryListUpdated (object sender, EventArgs e)
		{
			if (CategoriesFavListFragment.ListAdapter != null) {
				CategoriesFavListFragment.ListAdapter.Source = EltaTo.Core.CategoryManager.Instance.CurrentFavCategoryList;
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			EltaTo.Core.ComunidadesManager.Instance.ChangedComunidad -= HandleChangedComunidad;
			EltaTo.Core.CategoryManager.Instance.CategoryListDidFinishDownloading -= HandleCategoryListDidFinishDownloading;
			EltaTo.Core.CategoryManager.Instance.CategoryListUpdated -= HandleCategoryListUpdated;
			EltaTo.Core.CategoryManager.Instance.CategoryFavListUpdated -= HandleFavCategoryListUpdated;
			ClearReferences();
		}
		void HandleChangedComunidad (object sender, EventArgs e)
		{


			// GetCategoryListFirstTime is called only when the category fragment has an adapter to
			// receive the list; otherwise list is null and is not used.
			var  list = CategoriesListFragment.ListAdapter != null ? EltaTo.Core.CategoryManager.Instance.GetCategoryListFirstTime () : null;

            if (CategoriesListFragment.ListAdapter != null)
            {
                CategoriesListFragment.ListAdapter.Source = list;
            }

			// After the background is changed for the new community, SelectItem(3) shows all
			// categories; if position 3 is already shown, it only re-checks the entry and closes
			// the drawer.
			int resID = Resources.GetIdentifier("ab_bg_"+ EltaTo.Core.ComunidadesManager.Instance.CurrentComunidad.ComunidadPr, "drawable", this.PackageName);
    		this.ActionBar.SetBackgroundDrawable(Resources.GetDrawable (resID));
			SelectItem (3);
		}
		void HandleCategoryListDidFinishDownloading (object sender, EventArgs e)
		{
			// The update needs at least one downloaded category and an existing adapter;
			// NotifyDataSetChanged then redraws the list on the UI thread.
			if (CategoryListRequest.Instance.AllCategories.Count > 0 && CategoriesListFragment.ListAdapter != null) {
				RunOnUiThread (() => {
                    CategoriesListFragment.ListAdapter.Source = EltaTo.Core.CategoryManager.Instance.AllCurrentCategoryList;
					CategoriesListFragment.ListAdapter.NotifyDataSetChanged ();
				});
			}
		}
        /// <summary>
        /// Reselecting the shown position only re-checks the item and closes the drawer. For
        /// positions 6–8 no fragment is set, so the content frame keeps the previous fragment.
        /// </summary>
        void SelectItem(int position)
        {
            Android.App.Fragment fragment = null;

            if (position != currentFragmentPos){

                switch (position)
                {
                    case 0:
                        fragment = CategoriesFavListFragment;
                        break;
					case 1:
						fragment = ClubsFavListFragment;
						break;
					case 2:
						fragment = TeamsFavListFragment;
						break;
					case 3:
						fragment = CategoriesListFragment;
						break;
					case 4:
                    // Each time the clubs entry is chosen while another position is shown, the
                    // adapter is reloaded from GetClubListFirstTime.
                    if (ClubsListFragment.ListAdapter != null)
                    {
                        ClubsListFragment.ListAdapter.Source = EltaTo.Core.ClubManager.Instance.GetClubListFirstTime();
                    }
						fragment = ClubsListFragment;
						break;
					case 5:
                        // COMUNIDADES
                        fragment = new ChooseComunityFragment();
						break;
					// Cases 6 to 8 leave fragment null, so currentFragmentPos is unchanged and the
					// same entry can be picked again; e.g. with 3 shown, picking 6 opens the email
					// chooser while 3 stays current.
					case 6:
						string[] TO = {"contact@futbol-app.example"};
						Intent emailIntent = new Intent(Intent.ActionSend);
						emailIntent.SetType("message/rfc822");
						emailIntent.PutExtra(Intent.ExtraEmail, TO);
						try {
							// If no activity can take the chooser intent, the caught
							// ActivityNotFoundException is shown as a long toast.
							StartActivity(Intent.CreateChooser(emailIntent, ""));
						} catch (Android.Content.ActivityNotFoundException ex) {
							   Toast.MakeText(this, ex.ToString(),
							            ToastLength.Long).Show();
						}
                    		break;
					case 7:
						try{
							// Shares a subject and a text with the store link through the chooser;
							// any exception is swallowed without a message.
							Intent sendIntent = new Intent(Intent.ActionSend);
							sendIntent.SetType("text/plain");
							sendIntent.PutExtra(Intent.ExtraSubject, "EltaTo");
							String shareBody = "\nTodos los resultados, clasificaciones, horarios, y más, de todas las categorías !\n\n";
							shareBody += "https://play.google.com/store/apps/details?id=com.eltato";
							sendIntent.PutExtra(Intent.ExtraText, shareBody);
							StartActivity(Intent.CreateChooser(sendIntent, "choose one"));   
						}catch(Exception){
						}
						break;
					case 8:
						try{
							// Opens the store page with ActionView, and any failure to start it
							// shows a toast.
							Android.Net.Uri uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.eltato");
							Intent goToMarket = new Intent(Intent.ActionView, uri);
							StartActivity(goToMarket);
						}catch(Exception){
							 Toast.MakeText(this, "No ha sido posible establecer una conexión con Play Store.",
							         ToastLength.Long).Show();
						}
					break;
					default:
                        // Positions above 8 fall back to a PlanetFragment.
                        fragment = new PlanetFragment();
                        break;
                }
				// The position is recorded only when a fragment actually replaces the content.
				if (fragment != null) currentFragmentPos = position;
				if (fragment != null){
					FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
				}
            }
            // Every selection checks its entry and closes the drawer, even when nothing was
            // replaced.
            _drawerList.SetItemChecked(position, true);
            _drawer.CloseDrawer(_drawerList);
        }


        #region  GESTIONA EL DRAWER
        /// <summary>
        /// When using the ActionBarDrawerToggle, you must call it during
        /// onPostCreate() and onConfigurationChanged()...
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // SyncState after the state restore makes the toggle's indicator match whether the
            // drawer is open.
            _drawerToggle.SyncState();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Pass any configuration change to the drawer toggles
            _drawerToggle.OnConfigurationChanged(newConfig);
        }
        #endregion

        #region Comprueba el drawer esta visible
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.principal, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return base.OnPrepareOptionsMenu(menu);
        }
        #endregion

        #region Selecciona el menu
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Pass the event to ActionBarDrawerToggle, if it returns
            // true, then it has handled the app icon touch event
            if (_drawerToggle.OnOptionsItemSelected(item))
            {
                return true;
            }

            switch (item.ItemId){


                case Android.Resource.Id.Home:
					// Home goes back only when the toggle did not consume the touch.
					OnBackPressed();
                    return true;
                default:
                    break;

            }

            // Handle your other action bar items...
            return base.OnOptionsItemSelected(item);
        }
        #endregion


        #region Manage ativities

        /// <summary>
        /// Passes id, pr, name and fav as extras and starts CategoryManager's info load before the
        /// activity opens, so the load runs while CategoryActivity starts.
        /// </summary>
        public void StartCategoryInfoActivity(Category category)
        {
            Intent intent = new Intent(this, typeof(CategoryActivity));
            intent.PutExtra("id", category.CategoriaId);
            intent.PutExtra("pr", category.ComunidadId);
            intent.PutExtra("name", category.Name);
            intent.PutExtra("fav", category.Favourite);

            CategoryManager.Instance.GetCategoryInfoAsync(category.ComunidadId, category.CategoriaId);

            StartActivityForResult(intent, 0);


        }

		/// <summary>
		/// Passes id, pr, name, fav and the crest path as extras and starts ClubManager's info load
		/// before opening ClubActivity.
		/// </summary>
		public void StartClubActivity(Club club)
		{
			Intent intent = new Intent(this, typeof(ClubActivity));
			intent.PutExtra ("id", club.IdClub);
			intent.PutExtra ("pr", club.ComunidadId);
			intent.PutExtra ("name", club.Name);
			intent.PutExtra ("fav", club.Favourite);
			intent.PutExtra ("escudo", club.EscudoPath);

			ClubManager.Instance.GetClubInfoAsync (club.ComunidadId, club.IdClub);

			StartActivityForResult(intent, 0);

		}
		/// <summary>
		/// TeamActivity gets no extras; the team goes through TeamManager.CurrentTeam and the
		/// category name through DataManager, and both are set before the activity starts.
		/// </summary>
		public void StartTeamInfoActivity(Team team)
		{
			Intent intent = new Intent(this, typeof(TeamActivity));


			TeamManager.Instance.CurrentTeam = team;
			TeamManager.Instance.GetTeamInfoAsync(team.ComunidadId, team.IdEquipo);
			DataManager.Instance.CategoryName = team.NombreCategoria;

			StartActivityForResult(intent, 0);
		}
        #endregion


        #region Clear references
        /// <summary>
        /// The registration is cleared only when it still points at this instance, so another
        /// activity registered in the meantime keeps its entry.
        /// </summary>
        void ClearReferences()
        {
            Activity currActivity = EltaToApp.GetCurrentActivity();
            if (currActivity != null && currActivity.Equals(this))
                EltaToApp.SetCurrentActivity(null);
        }
        #endregion
    }
}
