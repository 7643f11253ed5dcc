// Stands in for the Support v4 library's Android.Support.V4.App: fragments, FragmentActivity, FragmentPagerAdapter and ActionBarDrawerToggle; only the members the app calls or overrides.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class Fragment : Java.Lang.Object, Android.App.IFragment
	{
		/// <summary>The activity it is attached to, set when it is added; null before.</summary>
		public FragmentActivity Activity { get; internal set; }
		public View View { get; internal set; }
		public Bundle Arguments { get; set; }
		public FragmentManager FragmentManager => Activity?.SupportFragmentManager;
		public Resources Resources => Context.AppResources;

		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }

		public void StartActivity (Intent intent) => Activity.StartActivity (intent);

		bool created, hasView;

		/// <summary>Added, or attached again by a pager (then its view is made again, without OnCreate).</summary>
		void Android.App.IFragment.Attach (Android.App.Activity activity, ViewGroup container)
		{
			Activity = (FragmentActivity)activity;
			if (!created) {
				created = true;
				OnCreate (null);
			}
			hasView = true;
			View = OnCreateView (Activity.LayoutInflater, container, null);
			if (View != null) {
				container.AddView (View);
				OnViewCreated (View, null);
			}
			OnActivityCreated (null);
			if (Activity.IsResumed)
				((Android.App.IFragment)this).Resumed (true);
		}

		void Android.App.IFragment.Resumed (bool resumed)
		{
			if (!hasView)
				return;
			if (resumed) {
				OnStart ();
				OnResume ();
			} else {
				OnPause ();
				OnStop ();
			}
		}

		/// <summary>A pager's detach: the view goes, the fragment stays with its activity.</summary>
		internal void DestroyView ()
		{
			if (!hasView)
				return;
			if (Activity.IsResumed)
				((Android.App.IFragment)this).Resumed (false);
			hasView = false;
			OnDestroyView ();
			View?.Parent?.RemoveView (View);
			View = null;
		}

		void Android.App.IFragment.Detach ()
		{
			DestroyView ();
			created = false;
			OnDestroy ();
			Activity = null;
		}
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
		public string EmptyText { get; private set; }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new ListView (inflater.Context) { Adapter = adapter, Id = Android.Resource.Id.List, EmptyText = EmptyText };
			list.ItemClick += (sender, e) => OnListItemClick (list, e.View, e.Position, e.Id);
			return ListView = list;
		}

		public virtual void OnListItemClick (ListView l, View v, int position, long id) { }
		public void SetEmptyText (string text) { EmptyText = text; if (ListView != null) ListView.EmptyText = text; }
		public void SetSelection (int position) => ListView.SetSelection (position);
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager (FragmentActivity activity) { Activity = activity; }

		public FragmentActivity Activity { get; }

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		internal FragmentTransaction (FragmentManager manager) { this.manager = manager; }

		/// <summary>The steps in order: "add", "replace" or "remove", the container view id (0 for remove) and the fragment.</summary>
		public List<(string Op, int ContainerViewId, Fragment Fragment)> Operations { get; } = new List<(string, int, Fragment)> ();

		public FragmentTransaction Add (int containerViewId, Fragment fragment) { Operations.Add (("add", containerViewId, fragment)); return this; }
		public FragmentTransaction Replace (int containerViewId, Fragment fragment) { Operations.Add (("replace", containerViewId, fragment)); return this; }
		public FragmentTransaction Remove (Fragment fragment) { Operations.Add (("remove", 0, fragment)); return this; }
		/// <summary>The steps run in order on the UI queue.</summary>
		public int Commit ()
		{
			Android.OS.UiThread.Post (() => Android.App.IFragment.Run (manager.Activity, Operations.Select (o => (o.Op, o.ContainerViewId, (Android.App.IFragment)o.Fragment))));
			return 0;
		}
		public int CommitAllowingStateLoss () => Commit ();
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
		readonly Dictionary<long, Fragment> made = new Dictionary<long, Fragment> ();

		protected FragmentPagerAdapter (FragmentManager fm) { FragmentManager = fm; }
		public FragmentManager FragmentManager { get; }
		public abstract Fragment GetItem (int position);
		public virtual long GetItemId (int position) => position;

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			var activity = FragmentManager.Activity;
			if (!made.TryGetValue (GetItemId (position), out var fragment) || fragment.Activity == null) {
				made [GetItemId (position)] = fragment = GetItem (position);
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
			Activity = activity;
			this.drawerLayout = drawerLayout;
			DrawerImageRes = drawerImageRes;
			OpenDrawerContentDescRes = openDrawerContentDescRes;
			CloseDrawerContentDescRes = closeDrawerContentDescRes;
		}

		public Android.App.Activity Activity { get; }
		public int DrawerImageRes { get; }
		public int OpenDrawerContentDescRes { get; }
		public int CloseDrawerContentDescRes { get; }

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
