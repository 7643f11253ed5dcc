using Android.App;
using Android.OS;
using Android.Views;

namespace EltaTo
{
	public class PlanetFragment : Fragment 
	{
		public static string ArgPlanetNumber = "planet_number";

		/// <summary>
		/// Inflated without attaching to container; the fragment manager adds the view itself.
		/// </summary>
		public override Android.Views.View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View rootView = inflater.Inflate (EltaTo.Droid.Resource.Layout.calendar_layout, container, false);
			return rootView;
		}
	}
}
