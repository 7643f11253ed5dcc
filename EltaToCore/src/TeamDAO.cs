/*
 * Static helpers that keep favourite teams as rows of the Team table through the shared
 * DatabaseConnector connection, and that query or delete those rows.
 */
namespace EltaTo.Core
{
  using System.Collections.Generic;
  using System.Linq;
  using SQLite.Net;

  public class TeamDAO
  {

    //
    // Favoritos
    //

    public static void CreateFav(Team team)
    {
      // Inserts without checking for an existing match, so calling it twice for the same team
      // stores two rows.
      DatabaseConnector.Instance.GetConnection().Insert(team);
    }

    public static void RemoveFav(Team team)
    {
      // Deletes every stored row whose IdEquipo and ComunidadId both match, so duplicates are all
      // removed; the passed object's own Id is not used.
      foreach (var fav in GetFav().Where(x => x.IdEquipo == team.IdEquipo && x.ComunidadId == team.ComunidadId)) DatabaseConnector.Instance.GetConnection().Delete(fav);
    }

		public static void RemoveFavFromClub (int clubId)
		{
			var favTeams = from x in DatabaseConnector.Instance.GetConnection().Table<Team>()
				where x.ClubId == clubId
				select x;

			// Materialized before deleting, so rows are removed from a finished list rather than
			// from a query still being read.
			List<Team> favTeamsList = favTeams.ToList<Team> ();

			foreach (Team team in favTeamsList) {
				DatabaseConnector.Instance.GetConnection().Delete(team);
			}

		}

    public static List<Team> GetAll(int comunidadID)
    {
			// Returns one comunidad's stored teams ordered by Name; an unknown id gives an empty
			// list.
			var retQuery = (from x in DatabaseConnector.Instance.GetConnection().Table<Team>()
				            where x.ComunidadId == comunidadID
				            select x).OrderBy (x => x.Name);
      return retQuery.ToList<Team>();
    }

    public static List<Team> GetFav()
    {
			// Sorted by ComunidadId first, then by Name within each comunidad.
			var fav = DatabaseConnector.Instance.GetConnection().Table<Team>().OrderBy (x => x.ComunidadId).ThenBy (x => x.Name);
      return fav.ToList<Team> ();
    }
			
    public static void DeleteAll()
    {
      // Empties the whole Team table, removing every favourite.
      DatabaseConnector.Instance.GetConnection().DeleteAll<Team>();
    }
  }
}
