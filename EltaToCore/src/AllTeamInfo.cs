/*
 * Deserialization target for the team response; GetTeamInfo parses JSON into it and copies its
 * four properties into a TeamResult.
 */
namespace EltaTo.Core
{
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Net.Http;

	public class AllTeamInfo
	{
		[JsonProperty ("Clasificacion")]
		public List<Clasificacion> Clasificacion { get; set; }

		[JsonProperty ("Calendario")]
		public List<Match> Calendario { get; set; }

		[JsonProperty ("Contador")]
		public int Contador { get; set; }

		[JsonProperty ("TeamInfo")]
		public TeamInfo TeamInfo { get; set; }
	}
}
