/*
 * A club list page. OnCreate fills the adapter once from ClubManager's first club list, and a tap
 * hands the chosen club to the current activity's StartClubActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class ClubsFragment : ListFragment {

		public ClubListAdapter ListAdapter
		{
			get { return (ClubListAdapter)base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}

		public override void OnCreate (Bundle savedInstanceState) {
			base.OnCreate (savedInstanceState);

			if (ListAdapter == null) {
				ListAdapter = new ClubListAdapter(EltaToApp.GetCurrentActivity());
				ListAdapter.Source = ClubManager.Instance.GetClubListFirstTime();				
			}
		}
			
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			ListView.ItemClick += HandleItemClick;

		}

		void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The current activity must be a MainActivity; any other type makes the cast throw.
			var item = ListAdapter [e.Position];

			((MainActivity)(EltaToApp.GetCurrentActivity())).StartClubActivity (item);
		}

	}
}
