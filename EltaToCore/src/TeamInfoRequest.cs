/*
 * Downloads one team's standings, fixtures, counter and team details over HTTP through one shared
 * instance, blocking on each asynchronous call. GetTeamInfo builds a query URL, parses the JSON
 * into AllTeamInfo and copies its members into a TeamResult. A volatile flag makes a call that
 * arrives during another download return a failed, empty result.
 */
namespace EltaTo.Core
{
	using System;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System.Net.Http;

	public class TeamInfoRequest
	{

		private static readonly TeamInfoRequest _instance = new TeamInfoRequest ();

		public static TeamInfoRequest Instance {
			get { return _instance; }
		}

		/// <summary>
		/// True while GetTeamInfo is downloading; both the normal path and the catch reset it.
		/// </summary>
		private volatile bool _isDownloadingTeamInfo;

		/// <summary>
		/// Blocks the calling thread on .Result.
		/// </summary>
		public TeamResult GetTeamInfo (int ComunidadParam, int TeamParam)
		{

			TeamResult result = new TeamResult ();
			result.Success = false;
			result.clasificacion = null;
			result.calendario = null;
			result.contador = 0;

			// Si no está descargando ya la info, empieza
			if (!this._isDownloadingTeamInfo) {
				_isDownloadingTeamInfo = true;

				// Example: ComunidadParam 3 and TeamParam 40 append "?pr=3&equipo=40" to the base
				// team address.
				string url = EltaTo.Core.EltaToApiUrls.TeamInfo + "?pr=" + ComunidadParam + "&equipo=" + TeamParam;

				HttpResponseMessage response;

				HttpClient cli = new HttpClient ();

				try {

					response = cli.GetAsync (url).Result;

					// Throws on a non-success status, which sends control to the catch with
					// Success false.
					response.EnsureSuccessStatusCode ();

					if (response.IsSuccessStatusCode) {
						string json = response.Content.ReadAsStringAsync ().Result;

						if (json != null) {

							// Set before deserializing; as in the category request, a parse failure
							// jumps to the catch, which resets it to false.
							result.Success = true;

							AllTeamInfo teamResult =
								JsonConvert.DeserializeObject<AllTeamInfo> (json, 
								new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "dd-MM-yyyy" }});

							result.clasificacion = teamResult.Clasificacion;
							result.calendario = teamResult.Calendario;
							result.contador = teamResult.Contador;
							// teamInfo is not set at the start, so on any failure it keeps the
							// struct default, null.
							result.teamInfo = teamResult.TeamInfo;
						}
					}
					_isDownloadingTeamInfo = false;
				} catch (Exception) {
					result.Success = false;
					_isDownloadingTeamInfo = false;
				}
			}

			return result;
		}

		#region Response objects

		/// <summary>
		/// Returned by value; on failure Success is false, the reference fields are null and
		/// contador is 0.
		/// </summary>
		public struct TeamResult
		{
			public bool Success;
			public TeamInfo teamInfo;
			public List<Clasificacion> clasificacion;
			public List<Match> calendario;
			public int contador;

		}

		#endregion

	}
}
