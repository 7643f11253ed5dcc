/*
 * Loads one match's data and its comment wall from the request singletons into the shared
 * DataManager lists, and sends the user's pronostico, porra and comments, signalling each step
 * through events. GetMatchInfoAsync empties the calendars and classification, fetches on a worker
 * task, copies the result in on success, raises its event and then starts GetMatchMessages without
 * awaiting it. GetMatchMessages and AddMatchMessage read CurrentMatch, so it has to be set first.
 * They also adjust NumComents on that match's calendar entries. SendPronostico and SendPorra write
 * into DataManager.MatchInfo, which has to be loaded before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;


namespace EltaTo.Core
{
    #region MatchManager

    public class MatchManager
    {
        

        /// <summary>
        /// Created eagerly by the static initializer, so every caller of Instance shares this one
        /// object and its state.
        /// </summary>
        static readonly MatchManager _instance = new MatchManager();
        public static MatchManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check even
        /// when nobody subscribed.
        /// </summary>
        public event EventHandler MatchInfoDidFinishDownloading = delegate { };
        public Match CurrentMatch { get; set; }
        public MatchPronosticos MatchPronosticosAnswer { get; set; }
        /// <summary>
        /// The lists are replaced with empty ones before the request, so readers never see the
        /// previous match's data. On failure they stay empty, MatchInfo keeps its old value and no
        /// event is raised. Comments are still loaded either way.
        /// </summary>
        async public Task GetMatchInfoAsync(int ComunidadParam, int MatchParam)
        {
            DataManager.Instance.Clasificacion = new List<Clasificacion>();
            DataManager.Instance.CalendarioLocal = new List<Match>();
            DataManager.Instance.CalendarioVisitante = new List<Match>();

            // The request is synchronous, so it is pushed onto a task to keep the awaiting caller
            // free while it runs.
            var res = await Task.Factory.StartNew(() => MatchInfoRequest.Instance.GetMatchInfo(ComunidadParam, MatchParam));

            if (res.Success)
            {
                DataManager.Instance.CalendarioLocal = res.calendarioLocal;
                DataManager.Instance.CalendarioVisitante = res.calendarioVisitante;
                DataManager.Instance.Clasificacion = res.clasificacion;
                DataManager.Instance.MatchInfo = res.matchInfo;
                MatchInfoDidFinishDownloading(this, null);                
               
            }
            // Comments load in the background once the calendars above are in place, and are not
            // awaited.
            Task.Factory.StartNew(() => GetMatchMessages(ComunidadParam, MatchParam));
        }
        public event EventHandler MatchInfoDidSendPronostico = delegate { };
        /// <summary>
        /// Runs synchronously on the calling thread. The server's answer is stored as returned,
        /// null included, and the local pronostico is set even when the call yields nothing.
        /// </summary>
        public void SendPronostico(int ComunidadParam, int MatchParam, string Pronostico)
        {
            MatchPronosticosAnswer = UserRequest.Instance.AddPronostico(LoginManager.Instance.Config.RegistrationID, MatchParam, ComunidadParam, Pronostico);
            DataManager.Instance.MatchInfo.Pronostico = Pronostico;
            MatchInfoDidSendPronostico(this, null);
        }
        public event EventHandler MatchInfoDidSendPorra = delegate { };
        public void SendPorra(int ComunidadParam, int MatchParam, int PorraLocal, int PorraVisitante)
        {
            var answer = UserRequest.Instance.AddPorra(LoginManager.Instance.Config.RegistrationID, MatchParam, ComunidadParam, PorraLocal, PorraVisitante);
            // Unlike SendPronostico, a null answer keeps the previous MatchPronosticosAnswer.
            MatchPronosticosAnswer = (answer == null) ? MatchPronosticosAnswer : answer;

            DataManager.Instance.MatchInfo.PorraLocal = PorraLocal;
            DataManager.Instance.MatchInfo.PorraVisitante = PorraVisitante;
            MatchInfoDidSendPorra(this, null);
            // Both events fire, so views listening only for pronostico changes also refresh after
            // a porra.
            MatchInfoDidSendPronostico(this, null);
        }

        public event EventHandler MatchFavDidFinishDownloading = delegate { };

        /// <summary>
        /// Same pattern as GetMatchInfoAsync: the three favourite lists are emptied first, filled
        /// only on success, and the event is raised only then.
        /// </summary>
        async public Task GetMatchFav(string registrationId)
        {
            DataManager.Instance.FavCategories = new List<Match>();
            DataManager.Instance.FavClubs = new List<Match>();
            DataManager.Instance.FavEquipos = new List<Match>();

            var res = await Task.Factory.StartNew(() => MatchFavRequest.Instance.GetMatchFav(registrationId));

            if (res.Success)
            {
                DataManager.Instance.FavCategories = res.MatchFavCategories;
                DataManager.Instance.FavClubs = res.MatchFavClubs;
                DataManager.Instance.FavEquipos = res.MatchFavEquipos;
                MatchFavDidFinishDownloading(this, null);

            }
        }

        public event EventHandler MatchMessagesDidFinishDownloading = delegate { };
        public event EventHandler MatchMessagesDidSendMessage = delegate { };

        /// <summary>
        /// MatchMessages is emptied before the request. If the request returns null, a new empty
        /// list is returned, the counts are untouched and no event fires. Otherwise the stored list
        /// itself is returned.
        /// </summary>
        public List<MuroMsg> GetMatchMessages(int ComunidadParam, int MatchParam)
        {
            DataManager.Instance.MatchMessages = new List<MuroMsg>();
            var messages = MatchInfoRequest.Instance.GetMatchMsg(ComunidadParam, MatchParam);
            if(messages == null)
            {
                return new List<MuroMsg>();
            }
            DataManager.Instance.MatchMessages = messages;
            // Each calendar's entry for CurrentMatch gets the downloaded count; a calendar without
            // the match (Calendario after a team screen) is skipped. CurrentMatch must be set.
            DataManager.Instance.Calendario.Where(x => x.MatchId == CurrentMatch.MatchId).FirstOrDefault()?.NumComents = messages.Count;
            DataManager.Instance.CalendarioLocal.Where(x => x.MatchId == CurrentMatch.MatchId).FirstOrDefault()?.NumComents = messages.Count;
            DataManager.Instance.CalendarioVisitante.Where(x => x.MatchId == CurrentMatch.MatchId).FirstOrDefault()?.NumComents = messages.Count;

            MatchMessagesDidFinishDownloading(this, null);
            return messages;
        }

        /// <summary>
        /// Returns an empty string on success, or the wait message when the last send was under a
        /// minute ago. For example, with the last send at 10:00:30 and now 10:01:00, the cutoff is
        /// 10:00:00, so the send is refused.
        /// </summary>
        public string AddMatchMessage(string Message)
        {
            string errorMessage = "";
            if(LoginManager.Instance.Config.LastChatTimestamp > DateTime.Now.AddMinutes(-1))
            {
                return "Debe esperar 1 minuto para volver a enviar un mensaje";
            }
            // The timestamp is updated before the request, so a send that fails still starts the
            // one-minute wait.
            LoginManager.Instance.UpdateSendChatTimestamp();

            var messages = MatchInfoRequest.Instance.AddMatchMsg(CurrentMatch.ComunidadPr, CurrentMatch.MatchId, Message);
            // The returned list replaces the whole wall rather than being appended to it.
            DataManager.Instance.MatchMessages = messages;
            // Counts are incremented locally rather than recounted from the returned list, in each
            // calendar that holds the match.
            DataManager.Instance.Calendario.Where(x => x.MatchId == CurrentMatch.MatchId).FirstOrDefault()?.NumComents += 1;
            DataManager.Instance.CalendarioLocal.Where(x => x.MatchId == CurrentMatch.MatchId).FirstOrDefault()?.NumComents += 1;
            DataManager.Instance.CalendarioVisitante.Where(x => x.MatchId == CurrentMatch.MatchId).FirstOrDefault()?.NumComents += 1;
            
            // The download event is raised here, not MatchMessagesDidSendMessage, so the same
            // listeners redraw the wall.
            MatchMessagesDidFinishDownloading(this, null);

            return errorMessage;

        }


    }
    #endregion

    /// <summary>
    /// One wall comment, with JSON keys mapped to properties through the JsonProperty names.
    /// </summary>
    public class MuroMsg
    {
        [JsonProperty(PropertyName = "usuarioId")]
        public int UserId { get; set; }

        [JsonProperty(PropertyName = "usuarioName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "usuarioFotoUrl")]
        public string UserFotoUrl { get; set; }

        [JsonProperty(PropertyName = "msgpropio")]
        public bool IsOwnMsg { get; set; }

        [JsonProperty(PropertyName = "msgtext")]
        public string MsgText { get; set; }

        [JsonProperty(PropertyName = "tipo")]
        public int Tipo { get; set; }
        [JsonProperty(PropertyName = "msgtimestamp")]
        public DateTime MsgTimestamp { get; set; }
    }
}
