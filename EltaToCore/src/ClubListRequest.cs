/*
 * Fetches the club list of one community with a blocking HTTP GET and deserializes it into Club
 * objects. The shared instance's busy flag makes a call that overlaps a running one return null.
 * Failures of any kind are caught and also give null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace EltaTo.Core
{
    public class ClubListRequest
    {
        /// <summary>
        /// True only between the start of a request and its completion or failure. Every path
        /// through GetClubList resets it.
        /// </summary>
        private volatile bool _isDownloadingClubList;
        private static readonly ClubListRequest _instance = new ClubListRequest();

        public static ClubListRequest Instance => _instance;

        public List<Club> GetClubList(int ComunidadParam)
        {
            if (!_isDownloadingClubList)
            {
                _isDownloadingClubList = true;

                string url = EltaToApiUrls.ClubList;
                HttpResponseMessage resultado = null;
                var http = new HttpClient();
                url += "?pr=" + ComunidadParam;
                try
                {
                    // Blocks the calling thread until the response arrives. ClubManager runs this
                    // from GetClubListFirstTime without a background task.
                    resultado = http.GetAsync(url).Result;
                    resultado.EnsureSuccessStatusCode();
                    if (resultado.IsSuccessStatusCode)
                    {
                        _isDownloadingClubList = false;
                        var json = resultado.Content.ReadAsStringAsync().Result;
                        var list = JsonConvert.DeserializeObject<List<Club>>(json);
                        return list;
                    }
                    else
                    {
                        _isDownloadingClubList = false;
                    }

                }
                catch (Exception e)
                {
                    _isDownloadingClubList = false;
                }
            }
            // Null here means either a download already in progress or a failed request.
            // ClubManager stores this value in its cached list as is.
            return null;
        }
    }
}
