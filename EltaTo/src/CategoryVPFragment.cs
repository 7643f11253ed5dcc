/*
 * Supplies one page of a ViewPager as a support-library fragment. NewInstance stores the page
 * position in the arguments bundle, OnCreate reads it back into the position field, and
 * OnCreateView inflates a raised layout.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo
{
	public class CategoryVPFragment : Android.Support.V4.App.Fragment {

		int position;

		public static CategoryVPFragment NewInstance (int position)
		{
			var vpFragment = new CategoryVPFragment ();
			var args = new Bundle ();
			// Putting the position in Arguments rather than a constructor means the framework
			// hands the same bundle back when it recreates the fragment. The key must match the
			// one read in OnCreate.
			args.PutInt ("position", position);
			vpFragment.Arguments = args;
			return vpFragment;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			position = this.Arguments.GetInt ("position");
		}

		public override View OnCreateView (Android.Views.LayoutInflater inflater,
		                                   Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			View rootView = inflater.Inflate (EltaTo.Droid.Resource.Layout.CatVPfrag, container, false);
			// The elevation is given in pixels, not dp, so the shadow depth changes with screen
			// density.
			Android.Support.V4.View.ViewCompat.SetElevation(rootView, 50);
			return rootView;
		}
	}
}
