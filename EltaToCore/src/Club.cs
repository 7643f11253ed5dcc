/*
 * Club record that is both deserialized from the API's JSON, with lowercase keys mapped by
 * JsonProperty, and stored as a SQLite row keyed by a local auto-incremented Id.
 */
using Newtonsoft.Json;
using SQLite.Net.Attributes;

namespace EltaTo.Core
{
    public class Club
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "comunidadId")]
        public int ComunidadId { get; set; }

        [JsonProperty(PropertyName = "idclub")]
        public int IdClub { get; set; }

        [JsonProperty(PropertyName = "nombreclub")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "escudo")]
        public string EscudoPath { get; set; }

        /// <summary>
        /// Has no JSON mapping, so it is kept only in the local store and set through
        /// ClubDAO.SetFav.
        /// </summary>
        public bool Favourite { get; set; }

    }
}
