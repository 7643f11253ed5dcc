/*
 * Match data read from the API's JSON, with one property per lowercase key. Fecha is parsed as a
 * DateTime, while Hora, both scores, the state and the minute are kept as strings exactly as sent.
 */
using Newtonsoft.Json;
using System;

namespace EltaTo.Core
{
    public class Match
    {
        [JsonProperty(PropertyName = "partidoId")]
        public int MatchId { get; set; }

        [JsonProperty(PropertyName = "comunidadPr")]
        public int ComunidadPr { get; set; }

        [JsonProperty(PropertyName = "categoriaId")]
        public int CategoriaId { get; set; }

        [JsonProperty(PropertyName = "jornada")]
        public int Jornada { get; set; }

        [JsonProperty(PropertyName = "fecha")]
        public DateTime Fecha { get; set; }

        [JsonProperty(PropertyName = "hora")]
        public string Hora { get; set; }

        [JsonProperty(PropertyName = "local")]
        public string Local { get; set; }

        [JsonProperty(PropertyName = "visitante")]
        public string Visitante { get; set; }

        /// <summary>
        /// Paired with Local and Visitante, and with EscVisitante below, in the same local/visitor
        /// order that Rlocal and Rvisitante follow.
        /// </summary>
        [JsonProperty(PropertyName = "esclocal")]
        public string EscLocal { get; set; }

        [JsonProperty(PropertyName = "escvisitante")]
        public string EscVisitante { get; set; }

        [JsonProperty(PropertyName = "rlocal")]
        public string Rlocal { get; set; }

        [JsonProperty(PropertyName = "rvisitante")]
        public string Rvisitante { get; set; }

        [JsonProperty(PropertyName = "campo")]
        public string Campo { get; set; }

        [JsonProperty(PropertyName = "estado")]
        public string Estado { get; set; }

        [JsonProperty(PropertyName = "minuto")]
        public string Minuto { get; set; }

        /// <summary>
        /// An int, so if the key is absent from the JSON it keeps its default of 0.
        /// </summary>
        [JsonProperty(PropertyName = "numcomentarios")]
        public int NumComents { get; set; }
    }
}
