/*
 * Row for a category that is stored in SQLite and also read from JSON. The local auto-increment Id
 * is separate from the server's "id", so lookups go by CategoriaId together with ComunidadId.
 */
using Newtonsoft.Json;

using SQLite.Net.Attributes;


namespace EltaTo.Core
{
    public class Category
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [JsonProperty("id")]
        public int CategoriaId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("categoria")]
        public string Categ { get; set; }
        [JsonProperty("grupo")]
        public string Group { get; set; }
        [JsonProperty("orden")]
        public int Orden { get; set; }
		[JsonProperty("comunidadId")]
		public int ComunidadId { get; set; }
        public bool Favourite { get; set; }
    }
}
