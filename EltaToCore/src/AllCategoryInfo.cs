/*
 * Holds one parsed category response: standings rows, fixtures, an integer counter, teams and
 * points entries, each mapped from the JSON key given in its attribute.
 */
namespace EltaTo.Core
{
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Net.Http;

	public class AllCategoryInfo
	{
		[JsonProperty ("Clasificacion")]
		public List<Clasificacion> Clasificacion { get; set; }

		[JsonProperty ("Calendario")]
		public List<Match> Calendario { get; set; }

		[JsonProperty ("Contador")]
		public int Contador { get; set; }

		[JsonProperty ("Equipos")]
		public List<Team> Equipos { get; set; }

		[JsonProperty ("PtsPorra")]
		public List<UserPoints> PtsPorra { get; set; }
	}
}
