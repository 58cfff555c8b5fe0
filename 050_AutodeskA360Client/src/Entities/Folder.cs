/*
 * Folder resource with name, size, visibility, creation time and path attributes, and thumbnail
 * and self links. Its relationships point up to the hub, project, creator and parent, and down to
 * its contents and comments.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    public class Folder : ApiResource<FolderAttributes, FolderLinks, FolderRelationships, JObject>
    {
        /// <summary>
        /// Recomputed on every read by passing Id to Util.FromBase64, so it follows later changes
        /// to Id. Equality still uses Id and Type, not this value.
        /// </summary>
        public Maybe<Urn> Urn => Util.FromBase64(Id);
    }

    public class FolderAttributes
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Size arrives as a string and is not converted to a number here.
        /// </summary>
        [JsonProperty("size")]
        public string Size { get; set; }

        /// <summary>
        /// Nullable, so a payload without "hidden" leaves null rather than false.
        /// </summary>
        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        [JsonProperty("created")]
        public string Created { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }
    }

    public class FolderLinks
    {
        [JsonProperty("thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty("self")]
        public string Self { get; set; }
    }

    public class FolderRelationships
    {
        [JsonProperty("hub")]
        public ToOneRelationship Hub { get; set; }

        [JsonProperty("project")]
        public ToOneRelationship Project { get; set; }

        [JsonProperty("createdBy")]
        public ToOneRelationship CreatedBy { get; set; }

        [JsonProperty("parent")]
        public ToOneRelationship Parent { get; set; }

        [JsonProperty("contents")]
        public ToManyRelationship Contents { get; set; }

        [JsonProperty("comments")]
        public ToManyRelationship Comments { get; set; }
    }
}
