/*
 * Fetches a registration's favourite matches as JSON from a web endpoint and splits them into
 * three lists in a result struct. One shared instance keeps a flag, so a call made while a
 * download is running returns at once with Success false and no lists.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace EltaTo.Core
{
	public class MatchFavRequest
	{
		private static readonly MatchFavRequest _instance = new MatchFavRequest () ;
		/// <summary>
		/// While true, GetMatchFav skips the request; both the normal and exception paths clear it.
		/// </summary>
		private volatile bool _isDownloadingMatchFav;

		public static MatchFavRequest Instance
		{
			get { return _instance; }
		}

		public MatchFavResult GetMatchFav(string registrationId){
			MatchFavResult result = new MatchFavResult() { Success = false,MatchFavCategories = null };

			if(!_isDownloadingMatchFav)
			{
				_isDownloadingMatchFav = true;
				string url = EltaToApiUrls.MatchToday;
				url += "?registrationId=" + registrationId;

				HttpResponseMessage responseMessage = null;

				HttpClient client = new HttpClient ();

				try{
					// Blocks until the response arrives; a non-success status throws on the next
					// line, ending in the catch with Success false.
					responseMessage = client.GetAsync(url).Result; 

					responseMessage.EnsureSuccessStatusCode();

					if(responseMessage.IsSuccessStatusCode)
					{
						var content = responseMessage.Content.ReadAsStringAsync();

						string data = content.Result;
						if(data != null)
						{
							result.Success = true;

							// Dates must be day-month-year with dashes; a parse failure throws
							// into the catch, which resets Success to false.
							AllMatchFav allMatchFav = 
								JsonConvert.DeserializeObject<AllMatchFav>(data, new JsonConverter[]{
								new IsoDateTimeConverter{ DateTimeFormat = "dd-MM-yyyy" }
							}); 

							result.MatchFavCategories = allMatchFav.FavCategorias;
							result.MatchFavClubs = allMatchFav.FavClubs;
							result.MatchFavEquipos = allMatchFav.FavEquipos;

						}
					}	

					_isDownloadingMatchFav = false;

				}
				catch(Exception)
				{
					result.Success = false;

					_isDownloadingMatchFav = false;
				}
			}

			return result;

		}

		public struct MatchFavResult
		{
			public bool Success;
			public List<Match> MatchFavCategories;
			public List<Match> MatchFavClubs;
			public List<Match> MatchFavEquipos;
		}

	}

	public class AllMatchFav
	{

		[JsonProperty("FavCategorias")]
		public List<Match> FavCategorias
		{ get; set; }

		[JsonProperty("FavClubs")]
		public List<Match> FavClubs
		{ get; set; }

		[JsonProperty("FavEquipos")]
		public List<Match> FavEquipos
		{ get; set; }
	}

}
