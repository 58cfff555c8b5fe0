/*
 * Deserialization target, read by Newtonsoft.Json, for a document record that callers see through
 * IDocumentResponse. The urn is the only required field and arrives through the constructor. Every
 * other property is filled by its setter and keeps its default when the JSON omits it.
 */
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal sealed class DocumentResponse : IDocumentResponse
    {
        /// <summary>
        /// Required.Always makes deserialization throw a JsonSerializationException when urn is
        /// missing or null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Urn { get; set; }
        public bool Hidden { get; set; }
        public bool Reserved { get; set; }
        public string Action { get; set; }
        public string CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string DeletedAt { get; set; }
        public string DeletedBy { get; set; }
        public string DeletedByName { get; set; }
        public string Description { get; set; }
        public string EntityType { get; set; }
        public string Name { get; set; }
        public string ParentFolderUrn { get; set; }
        public string ReservedAt { get; set; }
        public string ReservedBy { get; set; }
        public string ReservedByName { get; set; }
        public string TipVersionUrn { get; set; }
        public string UpdatedAt { get; set; }
        public string UpdatedBy { get; set; }
        public string UpdatedByName { get; set; }
        public DocumentVersionResponse IncludedVersion { get; set; }

        /// <summary>
        /// Returns the concrete version object typed as its interface; a null IncludedVersion comes
        /// back as null.
        /// </summary>
        IDocumentVersionResponse IDocumentResponse.IncludedVersion => IncludedVersion;

        /// <summary>
        /// Newtonsoft.Json calls this constructor and matches the urn parameter to the JSON
        /// property by name.
        /// </summary>
        [JsonConstructor]
        public DocumentResponse(string urn)
        {
            Urn = urn;
        }
    }
}
