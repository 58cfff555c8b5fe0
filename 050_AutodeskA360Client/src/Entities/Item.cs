/*
 * Item resource for a stored file. Its attributes hold the name, size, visibility, version counts,
 * extension, MIME type and file type, and its links hold a thumbnail and self URL. Its
 * relationships point to the hub, project, creator, parent and tip, and to its versions and
 * comments. Like Folder, it declares no Equals of its own and relies on the base Type-and-Id
 * comparison.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    public class Item : ApiResource<ItemAttributes, ItemLinks, ItemRelationships, JObject>
    {
        /// <summary>
        /// Evaluated on each access by handing Id to Util.FromBase64; nothing is cached.
        /// </summary>
        public Maybe<Urn> Urn => Util.FromBase64(Id);
    }

    public class ItemAttributes
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Size is kept as the raw string, with no numeric conversion.
        /// </summary>
        [JsonProperty("size")]
        public string Size { get; set; }

        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        [JsonProperty("created")]
        public string Created { get; set; }

        /// <summary>
        /// Nullable numbers and flags stay null when the payload omits them, which keeps "absent"
        /// apart from 0 or false.
        /// </summary>
        [JsonProperty("version")]
        public int? Version { get; set; }

        [JsonProperty("extensionType")]
        public string ExtensionType { get; set; }

        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        [JsonProperty("cadFile")]
        public bool? CadFile { get; set; }

        [JsonProperty("itemType")]
        public string ItemType { get; set; }

        [JsonProperty("totalVersions")]
        public int? TotalVersions { get; set; }

        [JsonProperty("fileType")]
        public string FileType { get; set; }
    }

    public class ItemLinks
    {
        [JsonProperty("thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty("self")]
        public string Self { get; set; }

    }

    public class ItemRelationships
    {
        [JsonProperty("hub")]
        public ToOneRelationship Hub { get; set; }

        [JsonProperty("project")]
        public ToOneRelationship Project { get; set; }

        [JsonProperty("createdBy")]
        public ToOneRelationship CreatedBy { get; set; }

        [JsonProperty("parent")]
        public ToOneRelationship Parent { get; set; }

        [JsonProperty("tip")]
        public ToOneRelationship Tip { get; set; }

        [JsonProperty("versions")]
        public ToManyRelationship Versions { get; set; }

        [JsonProperty("comments")]
        public ToManyRelationship Comments { get; set; }
    }
}
