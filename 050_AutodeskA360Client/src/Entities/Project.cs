/*
 * Project resource with creation and update times, name, privacy, description and tenant-related
 * strings in its attributes, plus thumbnail and self links. Its relationships point to the hub,
 * members, moderators, owner, root folder, items, creator and updater. Equality follows the base
 * Type-and-Id rule, and the root folder's urn is derived on demand from the relationships.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    public class Project : ApiResource<ProjectAttributes, ProjectLinks, ProjectRelationships, JObject>,
        IEquatable<Project>
    {
        public bool Equals(Project other)
        {
            return base.Equals(other);
        }

        /// <summary>
        /// Re-evaluated on each read: follows Relationships.RootFolder.Data.Id and passes that id
        /// to Util.FromBase64. Relationships and RootFolder must already be filled in, or the read
        /// throws NullReferenceException.
        /// </summary>
        public Maybe<Urn> RootFolderUrn => Util.FromBase64(Relationships.RootFolder.Data.Id);
    }

    public class ProjectAttributes
    {
        [JsonProperty("created")]
        public string Created { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("privacy")]
        public string Privacy { get; set; }

        /// <summary>
        /// Nullable, so an omitted value stays null instead of false.
        /// </summary>
        [JsonProperty("contributorsAllowed")]
        public bool? ContributorsAllowed { get; set; }

        [JsonProperty("updated")]
        public string Updated { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("acmScopeTag")]
        public string AcmScopeTag { get; set; }

        [JsonProperty("tenantId")]
        public string TenantId { get; set; }
        
        [JsonProperty("wipNext")]
        public string WipNext { get; set; }
    }

    public class ProjectLinks
    {
        [JsonProperty("thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty("self")]
        public string Self { get; set; }

    }

    public class ProjectRelationships
    {
        [JsonProperty("hub")]
        public ToOneRelationship Hub { get; set; }

        [JsonProperty("members")]
        public ToManyRelationship Members { get; set; }

        [JsonProperty("moderators")]
        public ToManyRelationship Moderators { get; set; }

        [JsonProperty("owner")]
        public ToOneRelationship Owner { get; set; }

        [JsonProperty("rootFolder")]
        public ToOneRelationship RootFolder { get; set; }

        /// <summary>
        /// These keys use snake_case (updated_by, created_by) while the others use camelCase; each
        /// JsonProperty name must match the payload exactly as written.
        /// </summary>
        [JsonProperty("updated_by")]
        public ToOneRelationship UpdatedBy { get; set; }

        [JsonProperty("items")]
        public ToManyRelationship Items { get; set; }

        [JsonProperty("created_by")]
        public ToOneRelationship CreatedBy { get; set; }
    }
}
