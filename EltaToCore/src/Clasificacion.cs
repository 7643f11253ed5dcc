/*
 * One row of a standings table as sent by the server. Every statistic, including position, points,
 * goals and recent results, arrives and is kept as a string, so sorting by number or doing
 * arithmetic needs parsing first. Selected is the only boolean and is read from the "selected"
 * key.
 */
namespace EltaTo.Core
{
	using System;
	using Newtonsoft.Json;
	using System.Net.Http;

	public class Clasificacion
	{
		[JsonProperty ("situacion")]
		public string Situacion { get; set; }

		[JsonProperty ("enjuego")]
		public string EnJuego { get; set; }

		[JsonProperty ("puesto")]
		public string Puesto { get; set; }

		[JsonProperty ("esc")]
		public string Esc { get; set; }

		[JsonProperty ("equipo")]
		public string Equipo { get; set; }

		[JsonProperty ("puntos")]
		public string Puntos { get; set; }

		[JsonProperty ("jugados")]
		public string Jugados { get; set; }

		[JsonProperty ("ganados")]
		public string Ganados { get; set; }

		[JsonProperty ("empatados")]
		public string Empatados { get; set; }

		[JsonProperty ("perdidos")]
		public string Perdidos { get; set; }

		[JsonProperty ("gfavor")]
		public string GFavor { get; set; }

		[JsonProperty ("gcontra")]
		public string GContra { get; set; }

		[JsonProperty ("ultpartidos")]
		public string UltPartidos { get; set; }

		[JsonProperty ("selected")]
		public Boolean Selected { get; set; }
	}
}
