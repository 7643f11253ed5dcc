// Stands in for the Support v4 library's Android.Support.V4.View (ViewPager, PagerAdapter, ViewCompat) and Android.Support.V4.Widget (DrawerLayout).
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
	using View = Android.Views.View;

	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) => null;
	}

	public class ViewPager : ViewGroup
	{
		public ViewPager (Context context) : base (context) { }
		public PagerAdapter Adapter { get; set; }
		public int CurrentItem { get; set; }
		public int PageMargin { get; set; }
		public int OffscreenPageLimit { get; set; } = 1;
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

		public int ShadowResId { get; private set; }
		internal View Drawer => ChildCount > 1 ? GetChildAt (ChildCount - 1) : null;

		public void SetDrawerShadow (int resId, int gravity) => ShadowResId = resId;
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
