/*
 * Sends user actions to the EltaTo web API: registering a device id, profile and e-mail details,
 * favourite categories, clubs and teams, and a match prediction or score bet. Each call builds a
 * query string, sends it with a fresh HttpClient and blocks on the reply. The void methods read
 * and drop the body and swallow every exception, so a caller cannot tell whether they worked.
 * AddPronostico and AddPorra return the server's prediction totals, or preset values when the
 * request fails. Only AddPorra guards against overlap, with a busy flag on the single shared
 * instance.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace EltaTo.Core
{ 
    public class UserRequest
    {
        /// <summary>
        /// Built once when the class is initialized and shared through Instance, so sendingPorra is
        /// shared by all callers.
        /// </summary>
        private static readonly UserRequest _instance = new UserRequest();
        /// <summary>
        /// Set only by AddPorra while its request runs; it is a plain field, unlike the volatile
        /// flags in MatchInfoRequest.
        /// </summary>
        private bool sendingPorra = false;

        public static UserRequest Instance
        {
            get
            {
                return _instance;
            }
        }

        /**
         * Método que registra al usuario.
         */
        public void SendRegistrationId(string RegistrationId)
        {
            // The id is added as given, without escaping.
            var url = EltaToApiUrls.SendRegistrationId + "?registrationId=" + RegistrationId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    // Blocks until the reply comes; a non-success status throws in the next line
                    // and the empty catch swallows it.
                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        // The body is read and not used.
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }

        /**
         * Método que manda los detalles de usuario.
         */
        public void SendUserEmailDetails(string profileName, string email, string password)
        {
            // Name and e-mail are escaped and null becomes empty, so a name such as "Ana B" goes
            // out as "Ana%20B".
            var url = EltaToApiUrls.SendUserMailDetails + "?registrationId=" + LoginManager.Instance.Config.RegistrationID + "&&userName=" + Uri.EscapeDataString(profileName ?? "") + "&&email=" + Uri.EscapeDataString(email ?? "");

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    // The password travels in the request body, so no log of addresses holds it.
                    response = client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { { "password", password ?? "" } })).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Sends the profile name and picture address, both escaped with null taken as empty, and
        /// discards the reply.
        /// </summary>
        public void SendUserDetails(string profileName, string profilePictureUrl)
        {
            var url = EltaToApiUrls.SendUserDetails + "?registrationId=" + LoginManager.Instance.Config.RegistrationID + "&&userName=" + Uri.EscapeDataString(profileName ?? "") + "&&userFotoUrl=" + Uri.EscapeDataString(profilePictureUrl ?? "");

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// With catId 5 and comId 2 the query ends "categoria=5&amp;&amp;pr=2"; the reply is
        /// discarded and errors are swallowed.
        /// </summary>
        public void AddFavCategory(string RegistrationId, int catId, int comId)
        {
            var url = EltaToApiUrls.AddFavCategory + "?registrationId=" + RegistrationId + "&&categoria=" + catId + "&&pr=" + comId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Same request shape as AddFavCategory, sent to the removal address.
        /// </summary>
        public void RemoveFavCategory(string RegistrationId, int catId, int comId)
        {
            var url = EltaToApiUrls.RemoveFavCategory + "?registrationId=" + RegistrationId + "&&categoria=" + catId + "&&pr=" + comId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Sends the club id with the community id; the reply is discarded and errors are
        /// swallowed.
        /// </summary>
        public void AddFavClub(string RegistrationId, int clubId, int comId)
        {
            var url = EltaToApiUrls.AddFavClub + "?registrationId=" + RegistrationId + "&&club=" + clubId + "&&pr=" + comId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Same request shape as AddFavClub, sent to the removal address.
        /// </summary>
        public void RemoveFavClub(string RegistrationId, int clubId, int comId)
        {
            var url = EltaToApiUrls.RemoveFavClub + "?registrationId=" + RegistrationId + "&&club=" + clubId + "&&pr=" + comId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Sends the team id with the community id; the reply is discarded and errors are
        /// swallowed.
        /// </summary>
        public void AddFavTeam(string RegistrationId, int equipoId, int comId)
        {
            var url = EltaToApiUrls.AddFavTeam + "?registrationId=" + RegistrationId + "&&equipo=" + equipoId + "&&pr=" + comId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Same request shape as AddFavTeam, sent to the removal address.
        /// </summary>
        public void RemoveFavTeam(string RegistrationId, int equipoId, int comId)
        {
            var url = EltaToApiUrls.RemoveFavTeam + "?registrationId=" + RegistrationId + "&&equipo=" + equipoId + "&&pr=" + comId;

            HttpResponseMessage response = null;
            using (HttpClient client = new HttpClient())
            {
                try
                {

                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Sends one prediction for a match and returns the totals the server sends back.
        /// </summary>
        public MatchPronosticos AddPronostico(string RegistrationId, int partidoId, int comId, string pronostico)
        {
            string url = EltaToApiUrls.AddPronostico;

            // The prediction string is added as given, without escaping.
            url = url + "?registrationId=" + RegistrationId + "&&partido=" + partidoId + "&&pr=" + comId + "&&pronostico=" + pronostico;

            // These preset values come back unchanged when the request, status check or parse
            // fails.
            MatchPronosticos match = new MatchPronosticos() { Pronostico1 = 33, PronosticoX = 33, Pronostico2 = 33 };

            HttpResponseMessage response = null;

            using (HttpClient client = new HttpClient())
            {
                try
                {
                    response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                    {
                        var description = response.Content.ReadAsStringAsync().Result;
                        if (description != null)
                        {
                            // A body of JSON null makes match null, and that null is returned.
                            match = JsonConvert.DeserializeObject<MatchPronosticos>(description);
                        }
                    }
                }
                catch (System.Exception)
                {
                }

                return match;
            }
        }
        /// <summary>
        /// Sends a score bet for a match and returns the server's totals and stored bet, the preset
        /// values on failure, or null when a bet is already being sent.
        /// </summary>
        public MatchPronosticos AddPorra(string RegistrationId, int partidoId, int comId, int porraLocal, int porraVisitante)
        {
            var url = EltaToApiUrls.AddPorra;
            // While a bet is in flight a second call skips the request and returns null.
            if (!sendingPorra)
            {
                sendingPorra = true;
                url = url + "?registrationId=" + RegistrationId + "&&partido=" + partidoId + "&&pr=" + comId + "&&porralocal=" + porraLocal + "&&porravisitante=" + porraVisitante;

                // On failure the caller gets these values, with -1 for both bet fields.
                MatchPronosticos match = new MatchPronosticos() { Pronostico1 = 33, PronosticoX = 33, Pronostico2 = 33, PorraLocal = -1, PorraVisitante = -1 };

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient())
                {
                    try
                    {

                        response = client.GetAsync(url).Result;
                        response.EnsureSuccessStatusCode();
                        if (response.IsSuccessStatusCode)
                        {
                            // The flag is cleared before the body is read; if reading or parsing
                            // then throws, the catch clears it again.
                            sendingPorra = false;
                            var description = response.Content.ReadAsStringAsync().Result;
                            if (description != null)
                            {
                                match = JsonConvert.DeserializeObject<MatchPronosticos>(description);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // A non-success status also ends here, since EnsureSuccessStatusCode
                        // throws, so the flag is cleared on every path.
                        sendingPorra = false;
                    }

                    return match;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// JSON shape of one team, mapped from the API's field names by JsonProperty.
    /// </summary>
    public class TeamInfo
    {
        [JsonProperty("nombreequipo")]
        public string Name { get; set; }
        [JsonProperty("escudo")]
        public string EscudoPath { get; set; }
        [JsonProperty("categoriaId")]
        public int CategoriaId { get; set; }
        [JsonProperty("nombrecategoria")]
        public string CategoryName { get; set; }
        [JsonProperty("prcategoria")]
        public int CategoryPr { get; set; }
        [JsonProperty("ultimoscinco")]
        public string LastFive { get; set; }
    }

    /// <summary>
    /// JSON shape of the GetMatchInfo reply; its four parts are copied into MatchResult.
    /// </summary>
    public class AllMatchInfo
    {
        [JsonProperty("Clasificacion")]
        public List<Clasificacion> Clasificacion { get; set; }
        [JsonProperty("CalendarioLocal")]
        public List<Match> CalendarioLocal { get; set; }
        [JsonProperty("CalendarioVisitante")]
        public List<Match> CalendarioVisitante { get; set; }
        [JsonProperty("MatchInfo")]
        public MatchInfo MatchInfo { get; set; }
    }

    /// <summary>
    /// Match details for both sides, read from the "MatchInfo" part of the GetMatchInfo reply.
    /// </summary>
    public class MatchInfo
    {
        [JsonProperty("previoPosicionLocal")]
        public int PrevioPosicionLocal { get; set; }
        [JsonProperty("previoPosicionVisitante")]
        public int PrevioPosicionVisitante { get; set; }
        [JsonProperty("previoGFLocal")]
        public int PrevioGFLocal { get; set; }
        [JsonProperty("previoGFVisitante")]
        public int PrevioGFVisitante { get; set; }
        [JsonProperty("previoGCLocal")]
        public int PrevioGCLocal { get; set; }
        [JsonProperty("previoGCVisitante")]
        public int PrevioGCVisitante { get; set; }
        [JsonProperty("ultimoscincolocal")]
        public string LastFiveLocal { get; set; }
        [JsonProperty("ultimoscincovisitante")]
        public string LastFiveVisitante { get; set; }
        [JsonProperty("pronostico")]
        public string Pronostico { get; set; }
        [JsonProperty("pronostico1")]
        public int Pronostico1 { get; set; }
        [JsonProperty("pronosticoX")]
        public int PronosticoX { get; set; }
        [JsonProperty("pronostico2")]
        public int Pronostico2 { get; set; }
        [JsonProperty("porralocal")]
        public int PorraLocal { get; set; }
        [JsonProperty("porravisitante")]
        public int PorraVisitante { get; set; }
    }
    /// <summary>
    /// JSON shape returned by AddPronostico and AddPorra.
    /// </summary>
    public class MatchPronosticos
    {
        [JsonProperty("pronostico1")]
        public int Pronostico1 { get; set; }
        [JsonProperty("pronosticoX")]
        public int PronosticoX { get; set; }
        [JsonProperty("pronostico2")]
        public int Pronostico2 { get; set; }
        [JsonProperty("porralocal")]
        public int PorraLocal { get; set; }
        [JsonProperty("porravisitante")]
        public int PorraVisitante { get; set; }
    }
}
