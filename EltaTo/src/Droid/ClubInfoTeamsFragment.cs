/*
 * Lists a club's teams in a scrollable table grouped by category, with a clickable header row per
 * category and a clickable row per team. OnCreateView inflates the layout and takes the teams from
 * DataManager, and the Source setter then builds the table once per view. Header clicks open
 * CategoryActivity and team clicks open TeamActivity, each after starting an async download in the
 * matching manager.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using System.Collections.Generic;

namespace EltaTo.Droid
{
	public class ClubInfoTeamsFragment : Fragment
	{
		private View rlInfoTeams;
		bool init;
		List<Team> _source = new List<Team>();
		bool tablecreated = false;

		public List<Team> Source
		{
			get{ return _source;}
			set{
				lock(_source){
					_source = value;
					// Builds the table only once per view; later assignments replace the list
					// but leave the rows already shown.
					if(rlInfoTeams != null && init == false)
					{
						CreateClubInfoTeamsTable();
					}
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			rlInfoTeams = inflater.Inflate(Resource.Layout.clubInfoTeams, null);
			init = false; // a new view gets its own table

			// Teams that are already loaded are applied right away; otherwise the table waits for
			// a later Source assignment.
			if(DataManager.Instance.Equipos.Count > 0)
			{
				Source = DataManager.Instance.Equipos;
			}

			return rlInfoTeams;
		}

		/// <summary>
		/// Expects Source to be ordered by category, since a header is added whenever the category
		/// name differs from the previous team's. For teams X and Y in category A and Z in category
		/// B, the table holds header A, X (id 0), Y (id 1), header B, Z (id 2).
		/// </summary>
		private void CreateClubInfoTeamsTable()
		{
			init = true;

			ScrollView sv = (ScrollView)rlInfoTeams.FindViewById(Resource.Id.svCarrusel);
			TableLayout tbTeams = new TableLayout(EltaToApp.GetCurrentActivity());

			string category = null;
			int n = 0;

			foreach(Team team in Source)
			{
				if(team.NombreCategoria != category)
				{
					TableRow rowcat = (TableRow)EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.calendarTableRow, null);
					TextView tv = (TextView)rowcat.FindViewById(Resource.Id.tvHour);
					tv.Text = team.NombreCategoria;
					category = team.NombreCategoria;
					// The header row's Id carries the category id for HandleCategoryClick, while
					// team rows carry their index into Source.
					rowcat.Id = team.CategoryId;
					rowcat.Click += HandleCategoryClick;
					tbTeams.AddView(rowcat);
				}

				TableRow row = (TableRow)EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.teamsTableRow, null);
				row.FindViewById<TextView>(Resource.Id.tvTeamName).Text = team.Name;
				row.Id = n;
				row.Click += HandleTeamClick;
				tbTeams.AddView(row);

				n++;
			}

			sv.AddView(tbTeams);
		}

		/// <summary>
		/// Reads the category id from the row's Id and the community from the first team, so all
		/// teams are taken to share one community. The category download starts before the activity
		/// opens. Any exception is caught and ignored, so the click then does nothing further.
		/// </summary>
		private void HandleCategoryClick (object sender, EventArgs e)
		{
			TableRow tr = sender as TableRow;
			Intent intent = new Intent(EltaToApp.GetCurrentActivity(), typeof(CategoryActivity));

			try
			{
				DataManager.Instance.CategoryName = tr.FindViewById<TextView>(Resource.Id.tvHour).Text;
				intent.PutExtra("id", tr.Id);
				intent.PutExtra("pr", Source[0].ComunidadId);
				intent.PutExtra("name", DataManager.Instance.CategoryName);
				intent.PutExtra("fav", CategoryManager.Instance.IsFav(tr.Id, Source[0].ComunidadId));

				CategoryManager.Instance.GetCategoryInfoAsync(Source[0].ComunidadId, tr.Id);

				StartActivity(intent);
			}
			catch(Exception)
			{

			}
		}

		/// <summary>
		/// Uses the row's Id as an index into Source. TeamActivity later receives the downloaded
		/// data through TeamManager's TeamInfoDidFinishDownloading event. No "name" extra is
		/// passed, so TeamActivity takes its title from CurrentTeam.
		/// </summary>
		private void HandleTeamClick (object sender, EventArgs e)
		{
			TableRow tr = sender as TableRow;
			Intent intent = new Intent(EltaToApp.GetCurrentActivity(), typeof(TeamActivity));
			DataManager.Instance.CategoryName = Source[tr.Id].NombreCategoria;
			TeamManager.Instance.CurrentTeam = Source[tr.Id];

			TeamManager.Instance.GetTeamInfoAsync(Source[tr.Id].ComunidadId, Source[tr.Id].IdEquipo);

			StartActivity(intent);
		}
	}
}
