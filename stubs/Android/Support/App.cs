// Stands in for the Support v4 library's Android.Support.V4.App: fragments (on Android.App's FragmentBase and FragmentTransactionBase), FragmentActivity, FragmentPagerAdapter and ActionBarDrawerToggle; only the members the app calls or overrides.
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class Fragment : Android.App.FragmentBase<FragmentActivity>
	{
		public FragmentManager FragmentManager => Activity?.SupportFragmentManager;
	}

	/// <summary>Shows its adapter in a ListView it makes itself; a tap on a row calls OnListItemClick.</summary>
	public class ListFragment : Fragment
	{
		IListAdapter adapter;

		public IListAdapter ListAdapter {
			get => adapter;
			set { adapter = value; if (ListView != null) ListView.Adapter = value; }
		}
		public ListView ListView { get; private set; }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new ListView (inflater.Context) { Adapter = adapter, Id = Android.Resource.Id.List };
			list.ItemClick += (sender, e) => OnListItemClick (list, e.View, e.Position, e.Id);
			return ListView = list;
		}

		public virtual void OnListItemClick (ListView l, View v, int position, long id) { }
		public void SetSelection (int position) => ListView.SetSelection (position);
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager (FragmentActivity activity) { Activity = activity; }

		public FragmentActivity Activity { get; }

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
	}

	public class FragmentTransaction : Android.App.FragmentTransactionBase<FragmentTransaction, Fragment>
	{
		internal FragmentTransaction (FragmentManager manager) : base (manager.Activity) { }
	}

	public class FragmentActivity : Android.App.Activity
	{
		public FragmentActivity () { SupportFragmentManager = new FragmentManager (this); }
		public FragmentManager SupportFragmentManager { get; }
	}

	/// <summary>Hands the pager one fragment a page, made by GetItem the first time and added to the pager at once; a page the
	/// pager lets go keeps its fragment and loses only the view, which is made again when the page comes back.</summary>
	public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		readonly Dictionary<int, Fragment> made = new Dictionary<int, Fragment> ();

		protected FragmentPagerAdapter (FragmentManager fm) { FragmentManager = fm; }
		public FragmentManager FragmentManager { get; }
		public abstract Fragment GetItem (int position);

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			var activity = FragmentManager.Activity;
			if (!made.TryGetValue (position, out var fragment) || fragment.Activity == null) {
				made [position] = fragment = GetItem (position);
				activity.Fragments.Add ((container.Id, fragment));
			}
			((Android.App.IFragment)fragment).Attach (activity, container);
			return fragment;
		}

		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) => ((Fragment)@object).DestroyView ();
		public override bool IsViewFromObject (View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
	}

	/// <summary>Opens and closes the drawer from the action bar's home button and hears the drawer's moves.</summary>
	public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
	{
		readonly Android.Support.V4.Widget.DrawerLayout drawerLayout;

		public ActionBarDrawerToggle (Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			this.drawerLayout = drawerLayout;
		}

		public virtual void OnDrawerOpened (View drawerView) { }
		public virtual void OnDrawerClosed (View drawerView) { }

		public void SyncState () { }
		public void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }

		/// <summary>The home button opens the drawer, or closes it when open; other items are not its business.</summary>
		public bool OnOptionsItemSelected (IMenuItem item)
		{
			var drawer = drawerLayout.Drawer;
			if (item == null || item.ItemId != Android.Resource.Id.Home || drawer == null)
				return false;
			if (drawerLayout.IsDrawerOpen (drawer))
				drawerLayout.CloseDrawer (drawer);
			else
				drawerLayout.OpenDrawer (drawer);
			return true;
		}
	}
}
