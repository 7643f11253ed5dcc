/*
 * Club rows sit in one SQLite table and are told apart by club id and region (ComunidadId), all
 * through the single connection DatabaseConnector hands out. Reads filter by region or by the
 * Favourite flag and sort by name. Writes use insert-or-replace, so a row whose primary key
 * already exists is overwritten. RestoreClubs and SetFav read rows through the same queries before
 * writing.
 */
using System.Collections.Generic;
using System.Linq;

namespace EltaTo.Core
{
    /// <summary>
    /// Static SQLite access for clubs through the shared connection.
    /// </summary>
    public class ClubDAO
    {
        public static void Create(Club club)
        {
            DatabaseConnector.Instance.GetConnection().InsertOrReplace(club);
        }

        /// <summary>
        /// FirstOrDefault gives null when no club matches both ids.
        /// </summary>
        public static Club Get(int clubId, int comunidadID)
        {
            var query =
                    from x in DatabaseConnector.Instance.GetConnection().Table<Club>()
                    where x.IdClub == clubId && x.ComunidadId == comunidadID
                    select x;
            return query.FirstOrDefault();
        }

        public static List<Club> GetAll(int comunidadID)
        {
            var results =
                from x in DatabaseConnector.Instance.GetConnection().Table<Club>()
                where x.ComunidadId == comunidadID
                orderby x.Name
                select x;
            return results.ToList();           

        }

        /// <summary>
        /// Crosses regions: sorted by ComunidadId, then Name, so every club of region 1 comes
        /// before any club of region 2.
        /// </summary>
        public static List<Club> GetFav()
        {
            var results =
                from x in DatabaseConnector.Instance.GetConnection().Table<Club>()
                where x.Favourite == true
                orderby x.ComunidadId, x.Name
                select x;
            return results.ToList();
        }

        /// <summary>
        /// Favourite flags of the deleted rows are not carried over; the new rows keep whatever
        /// Favourite value listClub holds.
        /// </summary>
        public static void RestoreClubs(List<Club> listClub, int comunidadID)
        {
            // Replaces only comunidadID's rows, so favourite clubs of other comunidades stay.
            foreach (var club in GetAll(comunidadID)) DatabaseConnector.Instance.GetConnection().Delete(club);
            DatabaseConnector.Instance.GetConnection().InsertAll(listClub);
        }      

        public static void SetFav(int clubId, int comunidadId, bool fav)
        {
            var query =
                    from x in DatabaseConnector.Instance.GetConnection().Table<Club>()
                    where x.IdClub == clubId && x.ComunidadId == comunidadId
                    select x;
            // Only the first matching row is updated.
            var club = query.ToList().Select((c) =>
            {
                // Only the object read into memory changes here; the table sees it when
                // InsertOrReplace writes it back.
                c.Favourite = fav;
                return c;
            }).FirstOrDefault();

            // Club is null when no row matches.
            DatabaseConnector.Instance.GetConnection().InsertOrReplace(club);
        }

        /// <summary>
        /// Empties the table for every region, favourites included.
        /// </summary>
        public static void DeleteAll()
        {
            DatabaseConnector.Instance.GetConnection().DeleteAll<Club>();
        }
    }
}
