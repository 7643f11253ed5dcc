/*
 * Supplies the six pages of the match screen. Each page's fragment is created by its property on
 * first access and then reused, so MatchActivity and the pager work on the same instances. GetItem
 * maps positions 0 to 5 to these fragments in the order of Titles, and Titles also gives the tab
 * labels and Count.
 */
using System;
using Android.App;
using Android.Support.V4.App;
using Android.Text.Style;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class MyMatchPagerAdapter : FragmentPagerAdapter
	{
		private readonly Activity _activity;

		private MatchInfoFragment matchInfoFragment;
		private MatchPorraFragment matchPorraFragment;

		private CalendarioLocalListFragment _calendarioLocalListFragment;
		private CalendarioVisitanteListFragment _calendarioVisitanteListFragment;
		private MatchMuroFragment _matchMuroFragment;
		private CategoryTableFragment _categoryTableFragment;

		/// <summary>
		/// The order of these labels must follow the branches in GetItem, and Count is taken from
		/// their number.
		/// </summary>
		private string[] Titles = {
						"MatchInfo","Muro","Porra","Clasificacion","Calendario Local","Calendario Visitante"
				};

		public MatchInfoFragment MatchInfoFragment
		{
			get
			{
				if (matchInfoFragment == null)
				{
					// The activity is cast from EltaToApp's current activity, so that must be the
					// MatchActivity when this property is first read.
					matchInfoFragment = new MatchInfoFragment ((MatchActivity)EltaToApp.GetCurrentActivity());
				}
				return matchInfoFragment;
			}
		}

		public MatchPorraFragment MatchPorraFragment
		{
			get
			{
				if (matchPorraFragment == null)
				{
					// Like MatchInfoFragment, this needs a MatchActivity to be the current
					// activity on first access.
					matchPorraFragment = new MatchPorraFragment ((MatchActivity)EltaToApp.GetCurrentActivity());
				}
				return matchPorraFragment;
			}
		}
		

		public CalendarioLocalListFragment CalendarioLocalListFragment
		{
			get
			{
				if (_calendarioLocalListFragment == null)
				{
					_calendarioLocalListFragment = new CalendarioLocalListFragment();
				}
				return _calendarioLocalListFragment;
			}
		}
		
		public CalendarioVisitanteListFragment CalendarioVisitanteListFragment
		{
			get
			{
				if (_calendarioVisitanteListFragment == null)
				{
					_calendarioVisitanteListFragment = new CalendarioVisitanteListFragment();
				}
				return _calendarioVisitanteListFragment;
			}
		}

		public CategoryTableFragment CategoryTableFragment
		{
			get
			{
				if (_categoryTableFragment == null)
				{
					_categoryTableFragment = new CategoryTableFragment();
				}
				return _categoryTableFragment;
			}
		}

		public MatchMuroFragment MatchMuroFragment
		{
			get
			{
				if (_matchMuroFragment == null)
				{
					_matchMuroFragment = new MatchMuroFragment();
				}
				return _matchMuroFragment;
			}
		}

		/// <summary>
		/// MatchActivity passes its SupportFragmentManager here.
		/// </summary>
		public MyMatchPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm)
		{
		}
		
		public override Java.Lang.ICharSequence GetPageTitleFormatted (int position)
		{
			// The position indexes Titles directly, so it must be between 0 and 5.
			return new Java.Lang.String (Titles [position]);
		}
		
		public override int Count
		{
			get { return Titles.Length; }
		}
		
		public override Android.Support.V4.App.Fragment GetItem (int position)
		{
			// Each branch returns the cached fragment from its property, so asking again for the
			// same position yields the same instance.
			if(position==0) {
				
				return MatchInfoFragment;
				
			}else if(position==1) {
				
				return MatchMuroFragment;
				
			}else if(position==2) {
				
				return MatchPorraFragment;
				
			}else if(position==3) {
				
				return CategoryTableFragment;
				
			}else if(position==4) {

				return CalendarioLocalListFragment;
			}else if(position==5) {

				return CalendarioVisitanteListFragment;
			}else{


				return CategoryVPFragment.NewInstance(position);

				}
			
			
			
		}
	}
}
