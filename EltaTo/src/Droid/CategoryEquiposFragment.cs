/*
 * A list page of teams. OnCreate fills the adapter from DataManager's team list once, and a tap
 * stores the chosen team in the shared managers before opening TeamActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;
using Android.Graphics;
using Android.Support.V4.App;


namespace EltaTo.Droid
{
	public class CategoryEquiposFragment : Android.Support.V4.App.ListFragment {

		public TeamsCategoryAdapter ListAdapter
		{
			get { return (TeamsCategoryAdapter)base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}

		public override void OnCreate (Bundle savedInstanceState) {
			base.OnCreate (savedInstanceState);

			if (ListAdapter == null) {
				ListAdapter = new TeamsCategoryAdapter(EltaToApp.GetCurrentActivity());
				ListAdapter.Source = DataManager.Instance.Equipos;				
			}
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			ListView.ItemClick += HandleItemClick;

		}

		void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			var item = ListAdapter [e.Position];

			var intent = new Intent (EltaToApp.GetCurrentActivity(), typeof(TeamActivity));					
			// The category name and current team are set before StartActivity, so they are already
			// in place when TeamActivity starts. The team info load is started without waiting for
			// it.
			DataManager.Instance.CategoryName = item.NombreCategoria;
			TeamManager.Instance.CurrentTeam = item;
			TeamManager.Instance.GetTeamInfoAsync (item.ComunidadId, item.IdEquipo);
			this.StartActivity(intent);

		}

	}
}
