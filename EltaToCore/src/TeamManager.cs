/*
 * Loads one team's calendar, classification and counter into DataManager and manages the user's
 * favourite teams. Favourites are written both to the local store through TeamDAO and to the
 * server through UserRequest. The favourite list is cached in memory, loaded lazily and reloaded
 * from TeamDAO after every change. IsFav and SetFav act on CurrentTeam, which has to be set first.
 * The club methods walk DataManager.Equipos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;


namespace EltaTo.Core
{
    #region TeamManager

    public class TeamManager
    {
        static readonly TeamManager _instance = new TeamManager();
        public static TeamManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public event EventHandler TeamInfoDidFinishDownloading = delegate { };

        /// <summary>
        /// A null value means not loaded yet, and the getter then fills it from TeamDAO.
        /// </summary>
        private List<Team> currentFavTeamList;
        public List<Team> CurrentFavTeamList
        {
            get
            {
                if (currentFavTeamList == null)
                {
                    currentFavTeamList = TeamDAO.GetFav();
                }

                return currentFavTeamList;
            }
            private set
            {
                currentFavTeamList = value;
            }
        } 
        public Team CurrentTeam { get; set; }

        /// <summary>
        /// Resets the shared lists and Contador before fetching. On failure they stay empty,
        /// TeamInfo keeps its old value and no event fires.
        /// </summary>
        async public Task GetTeamInfoAsync(int ComunidadParam, int TeamParam)
        {
            DataManager.Instance.Clasificacion = new List<Clasificacion>();
            DataManager.Instance.Calendario = new List<Match>();
            DataManager.Instance.Contador = 0;

            var res = await Task.Factory.StartNew(() => TeamInfoRequest.Instance.GetTeamInfo(ComunidadParam, TeamParam));

            if (res.Success)
            {
                DataManager.Instance.Calendario = res.calendario;
                DataManager.Instance.Clasificacion = res.clasificacion;
                DataManager.Instance.Contador = res.contador;
                DataManager.Instance.TeamInfo = res.teamInfo;
                TeamInfoDidFinishDownloading(this, null);

            }
        }


        /// <summary>
        /// A team matches only when both IdEquipo and ComunidadId agree, so the same id in another
        /// community is a different team.
        /// </summary>
        public bool IsFav()
        {
            return CurrentFavTeamList.Where(x =>x.IdEquipo == CurrentTeam.IdEquipo && x.ComunidadId == CurrentTeam.ComunidadId).ToList().Count > 0;
        }

        public void SetFav(bool fav)
        {
            // Reloaded before the change and again at the end, so the cache reflects the store
            // after the create or remove.
            this.currentFavTeamList = TeamDAO.GetFav();
            if (fav)
            {
                TeamDAO.CreateFav(CurrentTeam);
                UserRequest.Instance.AddFavTeam(LoginManager.Instance.Config.RegistrationID, CurrentTeam.IdEquipo, CurrentTeam.ComunidadId);

            }
            else
            {
                TeamDAO.RemoveFav(CurrentTeam);
                UserRequest.Instance.RemoveFavTeam(LoginManager.Instance.Config.RegistrationID, CurrentTeam.IdEquipo, CurrentTeam.ComunidadId);
            }

            currentFavTeamList = TeamDAO.GetFav();
        }

        /// <summary>
        /// favTeams is read by position alongside DataManager.Equipos and needs at least as many
        /// entries. It only adds favourites; false entries remove nothing. For example, with
        /// Equipos [A,B,C], flags [true,false,true] and A already a favourite, only C is created.
        /// </summary>
        public void SetFavFromClub(bool[] favTeams)
        {     
            int i = 0;
            foreach (var team in DataManager.Instance.Equipos)
            {
                if (favTeams[i])
                {
                   
                    // The cached list is not refreshed inside the loop, so this checks against the
                    // favourites as they were when the method started.
                    if (CurrentFavTeamList.Where(x => x.IdEquipo == team.IdEquipo && x.ComunidadId == team.ComunidadId).ToList().Count == 0)
                    {
                        TeamDAO.CreateFav(team);
                        UserRequest.Instance.AddFavTeam(LoginManager.Instance.Config.RegistrationID, team.IdEquipo, team.ComunidadId);
                    }
                }
                i++;
            }
            currentFavTeamList = TeamDAO.GetFav();

        }
        /// <summary>
        /// The server is told to remove only teams that were favourites. The local removal by
        /// ClubId runs for every team, and so repeats once per team of the same club.
        /// </summary>
        public void RemoveFavFromClub()
        {
            foreach (var team in DataManager.Instance.Equipos)
            {

                if (CurrentFavTeamList.Where(x => x.IdEquipo == team.IdEquipo && x.ComunidadId == team.ComunidadId).ToList().Count > 0)
                {
                    UserRequest.Instance.RemoveFavTeam(LoginManager.Instance.Config.RegistrationID, team.IdEquipo, team.ComunidadId);
                }

                TeamDAO.RemoveFavFromClub(team.ClubId);
            }
            currentFavTeamList = TeamDAO.GetFav();
        }
    }
    #endregion

    #region UserPoints

    /// <summary>
    /// Points stays a string, exactly as the JSON delivers it.
    /// </summary>
    public class UserPoints
    {
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "puntos")]
        public string Points { get; set; }
    }

    #endregion
}
