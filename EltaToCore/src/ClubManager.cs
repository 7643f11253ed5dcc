/*
 * Keeps in-memory club lists for the current community and for favourites, loading them lazily
 * from ClubDAO. On first use the local store is read. If the store is empty, the list is
 * downloaded through ClubListRequest and written back on a background task. Favourite changes go
 * to the local store and to the user's server record, then raise ClubListFavUpdated and
 * ClubListUpdated. Club details are fetched off the calling thread and published into DataManager
 * before ClubInfoDidFinishDownloading fires.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EltaTo.Core
{
    public class ClubManager
    {
        List<Club> currentClubList;
        /// <summary>
        /// Loaded once for the community current at the first read. It is replaced only when
        /// NewClubList, SetFav or GetClubListFirstTime reload it.
        /// </summary>
        public List<Club> CurrentClubList
        {
            get
            {
                if (currentClubList == null)
                {
                    currentClubList = ClubDAO.GetAll(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
                }
                return currentClubList;
            }
            private set { currentClubList = value; }
        }

        List<Club> currentFavClubList;
        public List<Club> CurrentFavClubList
        {
            get
            {
                if (currentFavClubList == null)
                {
                    currentFavClubList = ClubDAO.GetFav();
                }
                return currentFavClubList;
            }
            private set { currentFavClubList = value; }
        }

        /// <summary>
        /// Unlike CurrentClubList, every read queries ClubDAO again and replaces the cached list.
        /// </summary>
        public List<Club> NewClubList
        {
            get
            {
                currentClubList = ClubDAO.GetAll(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
                return currentClubList;
            }
        }
        private static readonly ClubManager _instance = new ClubManager();
        public static ClubManager Instance => _instance;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler ClubListDidFinishDownloading = delegate { };
        public event EventHandler ClubInfoDidFinishDownloading = delegate { };
        public event EventHandler ClubListFavUpdated = delegate { };
        public event EventHandler ClubListUpdated = delegate { };

        public void SetFav(int clubId, int comunidadId, bool fav)
        {
            // The local store is written first, so the favourites list reloaded next already
            // includes the change.
            ClubDAO.SetFav(clubId, comunidadId, fav);
            currentFavClubList = ClubDAO.GetFav();
            if (fav)
            {
                UserRequest.Instance.AddFavClub(LoginManager.Instance.Config.RegistrationID, clubId , comunidadId);
            }
            else
            {
                UserRequest.Instance.RemoveFavClub(LoginManager.Instance.Config.RegistrationID, clubId, comunidadId);
            }


            // The full list is reloaded too, because Favourite is stored on each club row.
            currentClubList = ClubDAO.GetAll(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
            ClubListFavUpdated(this, null);
            ClubListUpdated(this, null);
        }

        public List<Club> GetClubListFirstTime()
        {
            var clubList = ClubManager.Instance.NewClubList;
            if(clubList == null || clubList.Count==0)
            {
                // Both the local variable and the cache receive the downloaded list. It is null if
                // the request failed or another download was running.
                clubList = currentClubList = ClubListRequest.Instance.GetClubList(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
                // Saving runs on a background task, so the caller gets the list without waiting
                // for the database write.
                Task.Factory.StartNew(() => RestoreClubs(clubList, ComunidadesManager.Instance.CurrentComunidad.ComunidadPr));
            }
            return clubList;
        }

        public void RestoreClubs(List<Club> clubList, int ComunidadUid)
        {
            // A null or empty download is never written, which leaves the existing store
            // unchanged.
            if (clubList != null && clubList.Count > 0)
            {
                ClubDAO.RestoreClubs(clubList, ComunidadUid);
            }
        }

        public async Task GetClubInfoAsync(int ComunidadParam, int ClubParam)
        {
            // Old details are cleared first so readers do not see the previous club during the
            // request. On failure they stay null with an empty team list, and no event fires.
            DataManager.Instance.ClubInfo = null;
            DataManager.Instance.Equipos = new List<Team>();
            ClubInfoRequest.ClubResult result = await Task<ClubInfoRequest.ClubResult>.Factory.StartNew(() => ClubInfoRequest.Instance.GetClubInfo(ComunidadParam, ClubParam));
            if (result.Success)
            {
                DataManager.Instance.ClubInfo = result.clubInfo;
                DataManager.Instance.Equipos = result.equipos;
                ClubInfoDidFinishDownloading(this, null);
            }
        }       
    }
}
