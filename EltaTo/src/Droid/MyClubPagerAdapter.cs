/*
 * Supplies a club screen's two pages, Club and Equipos, to a ViewPager. Each page fragment is
 * created on first use and cached, so the instance ClubActivity fills through these properties is
 * the one GetItem shows.
 */
using System;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.App;

namespace EltaTo.Droid
{
	public class MyClubPagerAdapter : FragmentPagerAdapter {

		private readonly Activity _activity;

		ClubInfoFragment _clubInfoFragment;
		ClubInfoTeamsFragment _clubInfoTeamsFragment;

		public ClubInfoFragment ClubInfoFragment {
			get {
				if (_clubInfoFragment == null) {
					_clubInfoFragment = new ClubInfoFragment ();
				}
				return _clubInfoFragment;
			}
		}

		public ClubInfoTeamsFragment ClubInfoTeamsFragment {
			get {
				if (_clubInfoTeamsFragment == null) {
					_clubInfoTeamsFragment = new ClubInfoTeamsFragment ();
				}
				return _clubInfoTeamsFragment;
			}
		}

		String[] Titles = new String[]
			{
				"Club",
				"Equipos"
			};	

		public MyClubPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm) {
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) {
			return new Java.Lang.String(Titles[position]);
		}

		public override int Count
		{
			get { return Titles.Length; }
		}

		/// <summary>
		/// Position 0 is the club info page and 1 the teams list, matching Titles. Any other
		/// position gets a new CategoryVPFragment.
		/// </summary>
		public override Android.Support.V4.App.Fragment GetItem(int position) {
			if (position == 0) {
				return ClubInfoFragment;
			}
			if (position == 1) {
				return ClubInfoTeamsFragment;
			}
			return CategoryVPFragment.NewInstance(position);
		}
	}

}
