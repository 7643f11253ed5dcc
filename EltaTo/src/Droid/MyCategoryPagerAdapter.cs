/*
 * Supplies the four pages of a category screen to a ViewPager. Each page fragment is created on
 * first use and cached in a field, so GetItem and the public properties return the same instance.
 * A caller can therefore push data into a page through its property. Titles gives both Count and
 * the tab labels, so its order must match the positions in GetItem.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.App;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class MyCategoryPagerAdapter : FragmentPagerAdapter {

		private readonly Activity _activity;

		CalendarioListFragment _calendarioListFragment;
		CategoryTableFragment _categoryTableFragment;
		CategoryTableFragment _categoryTableFragment2;
		CategoryEquiposFragment _categoryEquiposFragment;
		CategoryPorraPtsFragment _categoryPtsPorraFragment;

		public CalendarioListFragment CalendarioListFragment {
			get {
				if (_calendarioListFragment == null) {
					_calendarioListFragment = new CalendarioListFragment ();
				}
				return _calendarioListFragment;
			}
		}

		public CategoryTableFragment CategoryTableFragment2 {
			get {
				if (_categoryTableFragment2 == null) {
					_categoryTableFragment2 = new CategoryTableFragment ();
				}
				return _categoryTableFragment2;
			}
		}

		public CategoryTableFragment CategoryTableFragment {
			get {
				if (_categoryTableFragment == null) {
					_categoryTableFragment = new CategoryTableFragment ();
				}
				return _categoryTableFragment;
			}
		}

		public CategoryEquiposFragment CategoryEquiposFragment {
			get {
				if (_categoryEquiposFragment == null) {
					_categoryEquiposFragment = new CategoryEquiposFragment ();
				}
				return _categoryEquiposFragment;
			}
		}

		public CategoryPorraPtsFragment CategoryPorraPtsFragment {
			get {
				if (_categoryPtsPorraFragment == null) {
					_categoryPtsPorraFragment = new CategoryPorraPtsFragment ();
				}
				return _categoryPtsPorraFragment;
			}
		}

		String[] Titles = new String[]
			{
				"Calendario",
				"Equipos",
				"Clasificación",
				"Porra"
			};	

		private readonly List<Match> _matchSource = new List<Match>();

		public MyCategoryPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm) {
		}

		/// <summary>
		/// Titles is indexed directly, so a position outside 0 to 3 throws.
		/// </summary>
		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) {
			return new Java.Lang.String(Titles[position]);
		}

		public override int Count
		{
			get { return Titles.Length; }
		}

		/// <summary>
		/// Positions 0 to 3 map to the cached fragments in Titles order: Calendario, Equipos,
		/// Clasificación, Porra. Any other position gets a new CategoryVPFragment on each call.
		/// </summary>
		public override Android.Support.V4.App.Fragment GetItem(int position) {
			if (position == 0) {
				return CalendarioListFragment;
			}
			if (position == 1) {
				return CategoryEquiposFragment;
			}
			if (position == 2) {
				return CategoryTableFragment;
			}
			if (position == 3) {
				return CategoryPorraPtsFragment;
			}
			return CategoryVPFragment.NewInstance(position);
		}
	}

}
