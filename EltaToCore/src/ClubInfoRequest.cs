/*
 * Downloads one club's details and team list with a blocking HTTP GET. A busy flag makes
 * overlapping calls on the shared instance return a failed result instead of starting a second
 * request. The response body is parsed as AllClubInfo and split into the two fields of ClubResult.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace EltaTo.Core
{
    public class ClubInfoRequest
    {
        private volatile bool _isDownloadingClubInfo;
        /// <summary>
        /// Success is true only when a body was read and parsed without error. When it is false,
        /// clubInfo and equipos are left null.
        /// </summary>
        public struct ClubResult
        {
            public bool Success;
            public ClubInfo clubInfo;
            public List<Team> equipos;
        }

        private static readonly ClubInfoRequest _instance = new ClubInfoRequest();

        public static ClubInfoRequest Instance => _instance;

        public ClubResult GetClubInfo(int ComunidadParam, int ClubParam)
        {
            ClubResult result = new ClubResult { Success = false, clubInfo = null, equipos = null };
            if (!_isDownloadingClubInfo)
            {
                _isDownloadingClubInfo = true;

                string url = EltaToApiUrls.ClubInfo;
                // For community 2 and club 15 the query becomes ?pr=2&club=15.
                url += "?pr=" + ComunidadParam + "&club=" + ClubParam;
                HttpResponseMessage resultado = null;
                var http = new HttpClient();
                try
                {
                    resultado = http.GetAsync(url).Result;
                    resultado.EnsureSuccessStatusCode();
                    if (resultado.IsSuccessStatusCode)
                    {
                        var json = resultado.Content.ReadAsStringAsync().Result;
                        if (json != null)
                        {
                            // Success is set before parsing, so if deserialization throws, the
                            // catch resets it to false.
                            result.Success = true;
                            result.clubInfo = JsonConvert.DeserializeObject<AllClubInfo>(json).ClubInfo;
                            result.equipos = JsonConvert.DeserializeObject<AllClubInfo>(json).Equipos;
                        }                            
                        
                    }
                    // Cleared here after a successful read, and by the catch on any failure, so
                    // the next call can start a download.
                    _isDownloadingClubInfo = false;
                }
                catch (Exception e)
                {
                    result.Success = false;
                    _isDownloadingClubInfo = false;
                }
            }
            return result;
        }
    }
}
