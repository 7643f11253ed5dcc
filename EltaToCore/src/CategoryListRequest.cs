/*
 * Fetches category lists from the remote API by blocking on an HTTP GET and deserializing the JSON
 * body with Newtonsoft.Json. One shared instance holds one busy flag per method. A call made while
 * the same method is still running gets null at once instead of a second request. Both methods
 * append the numeric parameter as the pr query value. Any failed request, non-success status or
 * JSON error is caught, clears the flag and yields null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace EltaTo.Core
{
    public class CategoryListRequest
    {
        /// <summary>
        /// Set while GetCategoryList is running and cleared again on each exit path. It is volatile
        /// so a call from another thread reads the latest value.
        /// </summary>
        private volatile bool _isDownloadingCategoryList;
        /// <summary>
        /// Guard for GetCategoryListNac alone, independent of the flag above, so the two methods do
        /// not block each other.
        /// </summary>
        private volatile bool _isDownloadingCategoryListNac;

        public List<Category> AllCategories => allCategories;

        private List<Category> allCategories = new List<Category>();

        private static readonly CategoryListRequest _instance = new CategoryListRequest();

        public static CategoryListRequest Instance => _instance;

        public List<Category> GetCategoryList(int ComunidadParam)
        {
            if (!_isDownloadingCategoryList)
            {
                _isDownloadingCategoryList = true;

                string url = EltaToApiUrls.CategoryList;
                HttpResponseMessage resultado = null;
                var http = new HttpClient();
                // With ComunidadParam 3 the request goes to the CategoryList address followed by
                // ?pr=3.
                url += "?pr="+ComunidadParam;
                try
                {
                    resultado = http.GetAsync(url).Result;
                    // Throws HttpRequestException on a non-success status, which the catch turns
                    // into a null return.
                    resultado.EnsureSuccessStatusCode();
                    if (resultado.IsSuccessStatusCode)
                    {
                        // The flag is cleared before the body is read, so a deserialization error
                        // thrown afterwards still ends in the catch with the flag already false.
                        _isDownloadingCategoryList = false;
                        var json = resultado.Content.ReadAsStringAsync().Result;
                        var list = JsonConvert.DeserializeObject<List<Category>>(json);
                        return list;
                    }
                    else
                    {
                        _isDownloadingCategoryList = false;
                    }

                }
                catch (Exception e)
                {
                    _isDownloadingCategoryList = false;
                }               
            }
            // Reached when a download was already running or the request failed, so callers must
            // handle null.
            return null;
        }
        public List<Category> GetCategoryListNac(int ComunidadParam)
        {
            if (!_isDownloadingCategoryListNac)
            {
                _isDownloadingCategoryListNac = true;

                string url = EltaToApiUrls.CategoryList;
                HttpResponseMessage resultado = null;
                var http = new HttpClient();
                url += "?pr=" + ComunidadParam;
                try
                {
                    resultado = http.GetAsync(url).Result;
                    resultado.EnsureSuccessStatusCode();
                    if (resultado.IsSuccessStatusCode)
                    {
                        _isDownloadingCategoryListNac = false;
                        var json = resultado.Content.ReadAsStringAsync().Result;
                        var list = JsonConvert.DeserializeObject<List<Category>>(json);
                        return list;
                    }
                    else
                    {
                        _isDownloadingCategoryListNac = false;
                    }

                }
                catch (Exception e)
                {
                    _isDownloadingCategoryListNac = false;
                }
            }
            return null;
        }
    }
}
