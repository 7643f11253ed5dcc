using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;

namespace EltaTo
{
	/// <summary>
	/// ActionBarDrawerToggle that hands the drawer's open and close callbacks on as events, so the
	/// activity can react to them without a toggle subclass of its own.
	/// </summary>
	public class MyActionBarDrawerToggle : ActionBarDrawerToggle
	{
		public event ActionBarDrawerChangedEventHandler DrawerOpened;
		public event ActionBarDrawerChangedEventHandler DrawerClosed;

		public MyActionBarDrawerToggle (Activity activity, DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
			: base (activity, drawerLayout, drawerImageRes, openDrawerContentDescRes, closeDrawerContentDescRes)
		{
		}

		/// <summary>
		/// The base call runs first, so the indicator is already in its open state when the
		/// handlers run.
		/// </summary>
		public override void OnDrawerOpened (View drawerView)
		{
			base.OnDrawerOpened (drawerView);
			if (DrawerOpened != null)
				DrawerOpened (this, new ActionBarDrawerEventArgs { DrawerView = drawerView, SlideOffset = 1 });
		}

		public override void OnDrawerClosed (View drawerView)
		{
			base.OnDrawerClosed (drawerView);
			if (DrawerClosed != null)
				DrawerClosed (this, new ActionBarDrawerEventArgs { DrawerView = drawerView, SlideOffset = 0 });
		}
	}
}
