/*
 * Downloads a category's standings, fixtures, counter, teams and points over HTTP through one
 * shared instance, blocking the caller until the reply arrives. GetCategoryInfo builds a query
 * URL, parses the JSON into AllCategoryInfo and copies its members into a CategoryResult struct. A
 * volatile flag makes a call that arrives during another download return a failed, empty result
 * instead of starting a second request.
 */
namespace EltaTo.Core
{
	using System;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System.Net.Http;

	public class CategoryInfoRequest
	{

		private static readonly CategoryInfoRequest _instance = new CategoryInfoRequest ();

		public static CategoryInfoRequest Instance {
			get { return _instance; }
		}

		/// <summary>
		/// Set while a download runs and cleared on both the normal path and the exception path, so
		/// a later call can start again.
		/// </summary>
		private volatile bool _isDownloadingCategoryInfo;

		/// <summary>
		/// Blocks on .Result; a call made while another download is running returns at once with
		/// Success false and every list null.
		/// </summary>
		public CategoryResult GetCategoryInfo (int ComunidadParam, int CategoriaParam)
		{

			CategoryResult result = new CategoryResult ();
			result.Success = false;
			result.clasificacion = null;
			result.calendario = null;
			result.contador = 0;
			result.equipos = null;

			// Si no está descargando ya la info, empieza
			if (!this._isDownloadingCategoryInfo) {
				_isDownloadingCategoryInfo = true;

				// Example: ComunidadParam 3 and CategoriaParam 12 append "?pr=3&categoria=12" to
				// the base category address.
				string url = EltaTo.Core.EltaToApiUrls.CategoryInfo + "?pr=" + ComunidadParam + "&categoria=" + CategoriaParam;

				HttpResponseMessage response;

				HttpClient cli = new HttpClient ();

				try {

					response = cli.GetAsync (url).Result;

					// A non-success status throws here, which sends control to the catch with
					// Success false, so the IsSuccessStatusCode check below always holds.
					response.EnsureSuccessStatusCode ();

					if (response.IsSuccessStatusCode) {
						string json = response.Content.ReadAsStringAsync ().Result;

						if (json != null) {

							// Success is set before parsing; if deserialization throws, or the
							// parsed object is null, the catch resets it to false.
							result.Success = true;

							// Date strings in the reply are parsed in day-month-year order
							// separated by dashes.
							AllCategoryInfo categoryResult =
								JsonConvert.DeserializeObject<AllCategoryInfo> (json, 
								new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "dd-MM-yyyy" }});

							result.clasificacion = categoryResult.Clasificacion;
							result.calendario = categoryResult.Calendario;
							result.contador = categoryResult.Contador;
							result.equipos = categoryResult.Equipos;
							result.ptsPorra = categoryResult.PtsPorra;
						}
					}
					_isDownloadingCategoryInfo = false;
				} catch (Exception) {
					result.Success = false;
					_isDownloadingCategoryInfo = false;
				}
			}

			return result;
		}

		#region Response objects

		/// <summary>
		/// Value returned by GetCategoryInfo; on failure Success is false, the lists are null and
		/// contador is 0, so callers should check Success first.
		/// </summary>
		public struct CategoryResult
		{
			public bool Success;
			public List<Clasificacion> clasificacion;
			public List<Match> calendario;
			public int contador;
			public List<Team> equipos;
			public List<UserPoints> ptsPorra;
		}

		#endregion

	}
}
