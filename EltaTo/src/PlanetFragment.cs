using Android.App;
using Android.OS;
using Android.Views;

namespace EltaTo
{
	public class PlanetFragment : Fragment 
	{
		public static string ArgPlanetNumber = "planet_number";

		/// <summary>
		/// Inflated without attaching to p1; the fragment manager adds the view itself.
		/// </summary>
		public override Android.Views.View OnCreateView (LayoutInflater p0, ViewGroup p1, Bundle p2)
		{
			View rootView = p0.Inflate (EltaTo.Droid.Resource.Layout.calendar_layout, p1, false);
			return rootView;
		}
	}
}
