/*
 * Fetches a URL synchronously through one shared instance and returns the response body as a
 * string. It returns null when the request throws, the status is not a success, or another
 * download is already running.
 */
using System;

using System.Net.Http;

namespace EltaTo.Core
{
    public class BaseRequest
    {
        private static readonly BaseRequest _instance = new BaseRequest();
        /// <summary>
        /// While this flag is set, a second call returns null at once instead of waiting for the
        /// running download.
        /// </summary>
        private volatile bool _isDownloading;

        public static BaseRequest Instance { get { return _instance; } }

        public string DoRequest(string Url)
        {
            string result = null;

            if (!_isDownloading)
            {
                _isDownloading = true;

                HttpResponseMessage response = null;

                HttpClient Http = new HttpClient();
                try
                {
                    response = Http.GetAsync(Url).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        result = response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (Exception)
                {

                }

                _isDownloading = false;
            }

            return result;
        }

    }
}
