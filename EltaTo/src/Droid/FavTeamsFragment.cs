/*
 * Shows the user's favourite teams in a list fragment with an empty-state message, and opens the
 * chosen team through MainActivity. The adapter is built once in OnCreate from TeamManager's
 * favourite list, and OnActivityCreated attaches the click handler.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class FavTeamsFragment : ListFragment
	{
		// Compartimos Instancia.
		static ListView lv = new ListView(Application.Context);
		/// <summary>
		/// A single ListView made from the application context, shared by every instance of this
		/// fragment.
		/// </summary>
		public static ListView LVInstance
		{
			get{ return lv; }
		}

		/// <summary>
		/// The cast requires the attached adapter to be a TeamListAdapterFav.
		/// </summary>
		public TeamListAdapterFav ListAdapter
		{
			get { return (TeamListAdapterFav) base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// An adapter that is already attached is kept instead of being rebuilt.
			if (ListAdapter == null) {
				ListAdapter = new TeamListAdapterFav (EltaToApp.GetCurrentActivity());
				ListAdapter.Source = TeamManager.Instance.CurrentFavTeamList;
			}
		}
		
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			
			SetEmptyText ("Aún no tienes equipos favoritos. Añade pulsando en la estrella cuando estés en un equipo.");
			ListView.ItemClick += HandleItemClick;
		}

		void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The host activity must be a MainActivity, or the cast fails.
			Team team = ListAdapter [e.Position];
			((MainActivity)EltaToApp.GetCurrentActivity()).StartTeamInfoActivity(team);
		}

		public event EventHandler<EventArgs> TeamListItemClicked;
	}
}
