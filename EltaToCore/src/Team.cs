/*
 * A team record that serves both as a JSON deserialization target and as a SQLite table row. Id is
 * the local auto-increment primary key and is not read from JSON. IdEquipo is the server's
 * identifier, and TeamDAO matches on it together with ComunidadId.
 */
namespace EltaTo.Core
{
	using Newtonsoft.Json;
	using SQLite.Net.Attributes;

	public class Team
	{

		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		[JsonProperty ("idequipo")]
		public int IdEquipo { get; set; }

		[JsonProperty ("nombreequipo")]
		public string Name { get; set; }

		[JsonProperty ("nombrecategoria")]
		public string NombreCategoria { get; set; }

		[JsonProperty ("comunidadId")]
		public int ComunidadId { get; set; }

		[JsonProperty ("categoriaId")]
		public int CategoryId { get; set; }

		[JsonProperty ("clubId")]
		public int ClubId { get; set; }

		[JsonProperty ("esc")]
		public string EscudoPath { get; set; }

	}
}
