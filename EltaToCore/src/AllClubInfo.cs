/*
 * Deserialization target that pairs one ClubInfo object with the club's list of teams.
 */
namespace EltaTo.Core
{
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Net.Http;

	public class AllClubInfo
	{
		[JsonProperty ("ClubInfo")]
		public ClubInfo ClubInfo { get; set; }

		[JsonProperty ("Equipos")]
		public List<Team> Equipos { get; set; }
	}
}
