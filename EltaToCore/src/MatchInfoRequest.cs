/*
 * Fetches match details and a match's message wall from the EltaTo web API and posts new messages
 * to that wall, turning the JSON replies into model objects with Newtonsoft.Json. All three calls
 * build a query string from the registration id held by LoginManager, send a GET with a fresh
 * HttpClient and block on the reply. The single shared instance keeps two busy flags. GetMatchInfo
 * and GetMatchMsg share one flag, so a second call while either runs returns an empty result at
 * once. Failures never throw to the caller; they come back as Success = false or null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace EltaTo.Core
{
    public class MatchInfoRequest
    {

        /// <summary>
        /// Built once when the class is initialized; every caller reaches it through Instance, so
        /// the busy flags below are shared by the whole process.
        /// </summary>
        private static readonly MatchInfoRequest _instance = new MatchInfoRequest();

        /// <summary>
        /// Set while GetMatchInfo or GetMatchMsg is under way and cleared on each of their exit
        /// paths, so a caller that finds it set gets an empty result instead of a second request.
        /// </summary>
        private volatile bool _isDownloadingMatchInfo;
        // A post has its own flag, so a download under way does not drop it.
        private volatile bool _isSendingMatchMsg;

        public static MatchInfoRequest Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Result of GetMatchInfo; when Success is false the lists stay null and matchInfo keeps
        /// its default null.
        /// </summary>
        public struct MatchResult {
            public bool Success;
            public MatchInfo matchInfo;
            public List<Clasificacion> clasificacion;
            public List<Match> calendarioLocal;
            public List<Match> calendarioVisitante;
            public int contador;
        }

        /// <summary>
        /// Returns the standings, both teams' calendars and the match details for one match in one
        /// community, or a result with Success false when another download is running or the
        /// request or parse fails.
        /// </summary>
        public MatchResult GetMatchInfo(int ComunidadParam, int MatchParam)
        {
            MatchResult resultado = new MatchResult() { Success = false, clasificacion = null, calendarioLocal = null, calendarioVisitante = null, contador = 0 };
            if (!_isDownloadingMatchInfo)
            {
                _isDownloadingMatchInfo = true;
                var urlToUse = EltaToApiUrls.MatchInfo;
                // For ComunidadParam 3 and MatchParam 12 this adds
                // "?registrationId=<id>&pr=3&idjornadas=12" to the base address.
                urlToUse = urlToUse + "?registrationId=" + LoginManager.Instance.Config.RegistrationID + "&pr=" + ComunidadParam + "&idjornadas=" + MatchParam;


                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient())
                {
                    try
                    {

                        // Reading Result blocks the calling thread until the reply arrives.
                        response = client.GetAsync(urlToUse).Result;
                        // A non-success status throws here, so control goes to the catch and the
                        // result keeps Success false.
                        response.EnsureSuccessStatusCode();
                        if (response.IsSuccessStatusCode)
                        {
                            var description = response.Content.ReadAsStringAsync().Result;
                            if (description != null)
                            {
                                // Success is set before parsing; if the JSON is bad, or is null so
                                // that reading data throws, the catch sets it back to false.
                                resultado.Success = true;

                                // Date strings in this reply are read as day-month-year.
                                var data = JsonConvert.DeserializeObject<AllMatchInfo>(description, new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd-MM-yyyy" } });
                                resultado.clasificacion = data.Clasificacion;
                                resultado.calendarioLocal =  data.CalendarioLocal;
                                resultado.calendarioVisitante = data.CalendarioVisitante;
                                resultado.matchInfo = data.MatchInfo;
                            }

                        }
                        _isDownloadingMatchInfo = false;
                    }
                    catch (System.Exception)
                    {
                        resultado.Success = false;
                        // Clearing the flag here as well keeps a failed download from blocking
                        // every later call.
                        _isDownloadingMatchInfo = false;
                    }
                }
            }
            return resultado;
        }
        /// <summary>
        /// Returns the messages posted on one match's wall, or null when a download is already
        /// running or the request or parse fails.
        /// </summary>
        public List<MuroMsg> GetMatchMsg(int ComunidadParam, int MatchParam)
        {
            if (!_isDownloadingMatchInfo)
            {
                _isDownloadingMatchInfo = true;
                var urlToUse = EltaToApiUrls.MatchMsg;
                urlToUse = urlToUse + "?registrationId=" + LoginManager.Instance.Config.RegistrationID + "&pr=" + ComunidadParam + "&partido=" + MatchParam;


                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient())
                {
                    try
                    {

                        response = client.GetAsync(urlToUse).Result;
                        response.EnsureSuccessStatusCode();
                        if (response.IsSuccessStatusCode)
                        {
                            var description = response.Content.ReadAsStringAsync().Result;
                            if (description != null)
                            {
                                // Message timestamps are read as year-month-day with a 24-hour
                                // time.
                                var data = JsonConvert.DeserializeObject<List<MuroMsg>>(description, new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" } });
                                // The flag is cleared before the early return; without it every
                                // later call would return null.
                                _isDownloadingMatchInfo = false;
                                return data;
                            }
                        }
                        _isDownloadingMatchInfo = false;
                    }
                    catch (System.Exception)
                    {
                        _isDownloadingMatchInfo = false;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Posts a message to a match's wall with a GET and returns the wall as the server sends it
        /// back, or null when a post is already under way or the request fails.
        /// </summary>
        public List<MuroMsg> AddMatchMsg(int ComunidadParam, int MatchParam, String Message)
        {
            if (!_isSendingMatchMsg)
            {
                _isSendingMatchMsg = true;
                var urlToUse = EltaToApiUrls.AddMatchMsg;
                // The message is escaped and null becomes empty, so "hola mundo" is sent as
                // "hola%20mundo".
                urlToUse = urlToUse + "?registrationId=" + LoginManager.Instance.Config.RegistrationID + "&pr=" + ComunidadParam + "&partido=" + MatchParam + "&message=" + Uri.EscapeDataString(Message ?? "");


                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient())
                {
                    try
                    {

                        response = client.GetAsync(urlToUse).Result;
                        response.EnsureSuccessStatusCode();
                        if (response.IsSuccessStatusCode)
                        {
                            var description = response.Content.ReadAsStringAsync().Result;
                            if (description != null)
                            {
                                var data = JsonConvert.DeserializeObject<List<MuroMsg>>(description, new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" } });
                                _isSendingMatchMsg = false;
                                return data;
                            }
                        }
                        _isSendingMatchMsg = false;
                    }
                    catch (System.Exception)
                    {
                        _isSendingMatchMsg = false;
                    }
                }
            }
            return null;
        }
    }

}
