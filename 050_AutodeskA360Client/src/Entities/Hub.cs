/*
 * Hub resource with attributes such as prefix, name, edition, product, path, root folder and
 * preferences, plus about and self links. Its relationships point to its projects, members and
 * owner. Hubs compare equal when Type and Id match.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.A360.Client.Entities
{
    public class Hub : ApiResource<HubAttributes, HubLinks, HubRelationships, JObject>, IEquatable<Hub>
    {
        /// <summary>
        /// Typed equality that reuses the base Type-and-Id comparison.
        /// </summary>
        public bool Equals(Hub other)
        {
            return base.Equals(other);
        }
    }

    public class HubAttributes
    {
        [JsonProperty("prefix")]
        public string Prefix { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("edition")]
        public string Edition { get; set; }

        [JsonProperty("created")]
        public string Created { get; set; }

        [JsonProperty("product")]
        public string Product { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        /// <summary>
        /// Kept as a plain string here, unlike Project, which derives a root-folder urn from its
        /// relationships.
        /// </summary>
        [JsonProperty("rootFolder")]
        public string RootFolder { get; set; }

        /// <summary>
        /// An array of strings that is null when the payload omits "preferences".
        /// </summary>
        [JsonProperty("preferences")]
        public string[] Preferences { get; set; }

        [JsonProperty("pimCollectionId")]
        public string PimCollectionId { get; set; }
    }

    public class HubLinks
    {
        [JsonProperty("about")]
        public string About { get; set; }

        [JsonProperty("self")]
        public string Self { get; set; }
    }

    public class HubRelationships
    {
        [JsonProperty("projects")]
        public ToManyRelationship Projects { get; set; }

        [JsonProperty("members")]
        public ToManyRelationship Members { get; set; }

        [JsonProperty("owner")]
        public ToOneRelationship Owner { get; set; }
    }
}
