/*
 * Club contact details deserialized from the club info response. Each property maps one lowercase
 * JSON key, and every value, postal code and phone included, is kept as a string.
 */
using Newtonsoft.Json;

namespace EltaTo.Core
{
    public class ClubInfo
    {
        [JsonProperty(PropertyName = "direccion")]
        public string Direccion { get; set; }

        [JsonProperty(PropertyName = "cp")]
        public string CPostal { get; set; }

        [JsonProperty(PropertyName = "localidad")]
        public string Localidad { get; set; }

        [JsonProperty(PropertyName = "provincia")]
        public string Provincia { get; set; }

        [JsonProperty(PropertyName = "telefono")]
        public string Telefono { get; set; }

        /// <summary>
        /// Filled from the JSON key url rather than a key named web.
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Web { get; set; }

        [JsonProperty(PropertyName = "twitter")]
        public string Twitter { get; set; }
    }
}
