/*
 * Mutable model of a document. Its included version is exposed both as the concrete
 * DocumentVersionResponse and, through IDocumentResponse, as the interface.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using Newtonsoft.Json;

public sealed class DocumentResponse(string urn) : IDocumentResponse
{
    /// <summary>
    /// Required.Always makes Newtonsoft throw during deserialization when "urn" is missing or null.
    /// The constructor argument only seeds the value.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string Urn { get; set; } = urn;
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
    /// Returns the same object as the concrete property, so a null version stays null through the
    /// interface.
    /// </summary>
    IDocumentVersionResponse IDocumentResponse.IncludedVersion => IncludedVersion;
}
