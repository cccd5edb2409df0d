/*
 * Reads a JSON object whose version property holds an integer.
 */
using System.Text.Json.Serialization;

namespace AwesomeTVFree2.Models
{
    public  class VersionModel
    {
        [JsonPropertyName("version")]
        public int Version { get; set; }     
    }
}
