/*
 * Maps a version's JSON attributes; Version and UploadComplete are nullable, so absent fields read
 * as null, while Size and Created stay raw strings.
 */
using Newtonsoft.Json;

namespace Autodesk.A360.Client.Entities
{
    public class VersionAttributes
    {
        [JsonProperty("size")]
        public string Size { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("version")]
        public int? Version { get; set; }
        [JsonProperty("uploadComplete")]
        public bool? UploadComplete { get; set; }
        [JsonProperty("download")]
        public string Download { get; set; }
        [JsonProperty("created")]
        public string Created { get; set; }
    }
}
