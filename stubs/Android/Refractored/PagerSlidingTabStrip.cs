// Stands in for com.refractored.PagerSlidingTabStrip: a tab strip that shows a ViewPager's page titles.
using Android.Content;
using Android.Support.V4.View;
using Android.Widget;

namespace com.refractored
{
	public interface IOnTabReselectedListener
	{
		void OnTabReselected (int position);
	}

	/// <summary>One tab a page of its pager, titled by the pager adapter's GetPageTitleFormatted.</summary>
	public class PagerSlidingTabStrip : FrameLayout
	{
		public PagerSlidingTabStrip (Context context) : base (context) { }
		public ViewPager Pager { get; private set; }
		public IOnTabReselectedListener OnTabReselectedListener { get; set; }
		public void SetViewPager (ViewPager pager) => Pager = pager;

		/// <summary>A tap on tab N: the pager goes to page N, or the listener hears the current tab tapped again.</summary>
		internal void Tap (int position)
		{
			if (Pager.CurrentItem != position)
				Pager.SetCurrentItem (position, true);
			else
				OnTabReselectedListener?.OnTabReselected (position);
		}
	}
}
