// Stands in for the Support v4 library's Android.Support.V4.View (ViewPager, PagerAdapter, ViewCompat) and Android.Support.V4.Widget (DrawerLayout).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
	using View = Android.Views.View;

	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) => null;
		public abstract Java.Lang.Object InstantiateItem (ViewGroup container, int position);
		public abstract void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object);
		public abstract bool IsViewFromObject (View view, Java.Lang.Object @object);
	}

	/// <summary>Holds the current page and OffscreenPageLimit pages on each side, made by the adapter from the first layout on
	/// (as Android's populate: the current page, then the left ones nearest first, then the right ones); pages further away are destroyed.</summary>
	public class ViewPager : ViewGroup
	{
		readonly SortedDictionary<int, Java.Lang.Object> items = new SortedDictionary<int, Java.Lang.Object> ();
		PagerAdapter adapter;
		int current, limit = 1;
		bool laidOut;

		public ViewPager (Context context) : base (context) { }
		public PagerAdapter Adapter { get => adapter; set { adapter = value; Populate (); } }
		public int CurrentItem => current;
		public int PageMargin { get; set; }
		public int OffscreenPageLimit { get => limit; set { limit = Math.Max (1, value); Populate (); } }
		/// <summary>The view of the page on show.</summary>
		internal View CurrentPage => items.TryGetValue (current, out var o) ? Children.FirstOrDefault (v => adapter.IsViewFromObject (v, o)) : null;

		public void SetCurrentItem (int item, bool smoothScroll)
		{
			item = Math.Max (0, Math.Min (item, (adapter?.Count ?? 1) - 1));
			if (item == current)
				return;
			current = item;
			Populate ();
		}

		internal override void Layout ()
		{
			laidOut = true;
			Populate ();
			base.Layout ();
		}

		void Populate ()
		{
			if (!laidOut || adapter == null)
				return;
			var wanted = new [] { current }.Concat (Enumerable.Range (1, limit).Select (i => current - i)).Concat (Enumerable.Range (1, limit).Select (i => current + i))
				.Where (p => p >= 0 && p < adapter.Count).ToList ();
			foreach (var p in items.Keys.Except (wanted).ToList ()) {
				adapter.DestroyItem (this, p, items [p]);
				items.Remove (p);
			}
			foreach (var p in wanted.Where (p => !items.ContainsKey (p)))
				items [p] = adapter.InstantiateItem (this, p);
		}
	}

	public static class ViewCompat
	{
		/// <summary>Nothing has depth on a text screen.</summary>
		public static void SetElevation (View view, float elevation) { }
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	/// <summary>Content first, then the drawer: the last child is the drawer, open or closed.</summary>
	public class DrawerLayout : ViewGroup
	{
		IDrawerListener listener;
		View openDrawer;

		public DrawerLayout (Context context) : base (context) { }

		internal View Drawer => ChildCount > 1 ? GetChildAt (ChildCount - 1) : null;

		public void SetDrawerShadow (int resId, int gravity) { }
		public void SetDrawerListener (IDrawerListener listener) => this.listener = listener;
		public bool IsDrawerOpen (View drawerView) => drawerView != null && openDrawer == drawerView;

		public void OpenDrawer (View drawerView)
		{
			if (openDrawer == drawerView)
				return;
			openDrawer = drawerView;
			listener?.OnDrawerOpened (drawerView);
		}

		public void CloseDrawer (View drawerView)
		{
			if (drawerView == null || openDrawer != drawerView)
				return;
			openDrawer = null;
			listener?.OnDrawerClosed (drawerView);
		}

		public interface IDrawerListener
		{
			void OnDrawerClosed (View drawerView);
			void OnDrawerOpened (View drawerView);
		}
	}
}
