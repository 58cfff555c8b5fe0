/*
 * Job resource with download URL, name, progress and status attributes, about and self links, and
 * relationships to a project and members. Equality is by Type and Id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.A360.Client.Entities
{
    public class Job : ApiResource<JobAttributes, JobLinks, JobRelationships, JObject>, IEquatable<Job>
    {
        /// <summary>
        /// Typed equality that delegates to the base comparison.
        /// </summary>
        public bool Equals(Job other)
        {
            return base.Equals(other);
        }
    }

    public class JobAttributes
    {
        [JsonProperty("downloadUrl")]
        public string DownloadUrl { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Progress and status stay raw strings; no numeric or state parsing happens here.
        /// </summary>
        [JsonProperty("progress")]
        public string Progress { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class JobLinks
    {
        [JsonProperty("about")]
        public string About { get; set; }

        [JsonProperty("self")]
        public string Self { get; set; }
    }

    public class JobRelationships
    {
        [JsonProperty("project")]
        public ToOneRelationship Project { get; set; }

        [JsonProperty("members")]
        public ToManyRelationship Members { get; set; }
    }
}
