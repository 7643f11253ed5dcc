/*
 * Shows the user's favourite clubs in a list fragment with an empty-state message, and opens the
 * chosen club through MainActivity. OnCreate builds the adapter once from ClubManager's favourite
 * list, and OnActivityCreated hooks up the item click.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class FavClubsFragment : ListFragment
	{
		// Compartimos Instancia.
		static ListView lv = new ListView(Application.Context);
		/// <summary>
		/// Exposes a single ListView built from the application context and shared by every
		/// instance.
		/// </summary>
		public static ListView LVInstance
		{
			get{ return lv; }
		}


		private List<Club> AllClubs
		{ get; set; }

		/// <summary>
		/// Typed view of the base adapter; the cast needs the adapter to be a ClubListAdapterFav.
		/// </summary>
		public ClubListAdapterFav ListAdapter
		{
			get { return (ClubListAdapterFav) base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Only the first OnCreate with no adapter attached creates and fills one.
			if (ListAdapter == null) {
				ListAdapter = new ClubListAdapterFav (EltaToApp.GetCurrentActivity());
				ListAdapter.Source = ClubManager.Instance.CurrentFavClubList;
			}
		}
		
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			SetEmptyText ("Aún no tienes clubes favoritos. Añade pulsando en la estrella cuando estés en un club.");
			ListView.ItemClick += HandleItemClick;
		}

		void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The row position indexes the adapter directly, and the host must be a MainActivity
			// for the cast.
			Club club = ListAdapter [e.Position];
			((MainActivity)EltaToApp.GetCurrentActivity()).StartClubActivity(club);
		}

		public event EventHandler<EventArgs> ClubListItemClicked;
	}
}
