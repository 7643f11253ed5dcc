/*
 * Supplies the three pages of the team screen (team info, calendar and standings) to a ViewPager
 * with tabs. Each page fragment is created lazily and cached, so GetItem and TeamActivity, which
 * pushes downloaded data through these properties, always reach the same instances.
 */
using Android.App;
using Android.Support.V4.App;
using EltaTo.Core;
using Java.Lang;

namespace EltaTo.Droid
{
	public class MyTeamPagerAdapter: FragmentPagerAdapter
	{
		private readonly Activity _activity;
		TeamInfoFragment teamInfoFragment;
		CalendarioListFragment _calendarioListFragment;
		CategoryTableFragment _categoryTableFragment;



		public TeamInfoFragment TeamInfoFragment {
			get {
				if (teamInfoFragment == null) {
					// The current activity is cast to TeamActivity, so this property must first be
					// read while a TeamActivity is current.
					teamInfoFragment = new TeamInfoFragment ((TeamActivity)EltaToApp.GetCurrentActivity ());
				}
				return teamInfoFragment;
			}
		}

		public CalendarioListFragment CalendarioListFragment {
			get {
				if (_calendarioListFragment == null) {
					_calendarioListFragment = new CalendarioListFragment ();
				}
				return _calendarioListFragment;
			}
		}

		public CategoryTableFragment CategoryTableFragment {
			get {
				if (_categoryTableFragment == null) {
					_categoryTableFragment = new CategoryTableFragment();
				}
				return _categoryTableFragment;
			}
		}

		/// <summary>
		/// The order matches GetItem's positions, and Count is this array's length, so the pager
		/// shows three tabs.
		/// </summary>
		string[] Titles = new string[]{ "Equipo", "Calendario", "Clasificacion" };

		public MyTeamPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base (fm) {}
		
		public override ICharSequence GetPageTitleFormatted (int position)
		{
			return new Java.Lang.String (Titles [position]);
		}
		
		public override int Count {
			get { return Titles.Length; }
		}
		
		public override Android.Support.V4.App.Fragment GetItem (int position)
		{
			if (position == 0) {
				return this.TeamInfoFragment;
			} else if (position == 1) {
					return this.CalendarioListFragment;
			} else if (position == 2) {
				return this.CategoryTableFragment;
			}		
			// Reached only for positions other than 0 to 2.
			return CategoryVPFragment.NewInstance (position);
		}
	}
}
