using Newtonsoft.Json;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Represents a document in the Autodesk Construction Cloud
/// <a href="https://aps.autodesk.com/en/docs/acc/v1/reference/http/docs-items-GET/">
/// Get versioned items (documents) within a folder
/// </a>
/// </summary>
public sealed class DocumentResponse : IDocumentResponse
{
    /// <summary>
    /// A unique identifier for the document.
    /// Typically takes the form <c>urn:jalranix.wipprod:dm.lineage:[base64-encoded-lineage-id]</c>.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string Urn { get; set; }

    /// <summary>
    /// Explicit interface implementation so the public property can keep the concrete
    /// DocumentVersionResponse type, which the deserializer needs to build, while the interface
    /// still sees IDocumentVersionResponse. If IncludedVersion was never set, this returns null.
    /// </summary>
    IDocumentVersionResponse IDocumentResponse.IncludedVersion => IncludedVersion;

    /// <inheritdoc />
    public bool Hidden { get; set; }

    /// <inheritdoc />
    public bool Reserved { get; set; }

    /// <inheritdoc cref="IDocumentResponse.Action"/>
    public string Action { get; set; }

    /// <inheritdoc cref="IDocumentResponse.CreatedAt"/>
    public string CreatedAt { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.CreatedBy"/>
    public string CreatedBy { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.CreatedByName"/>
    public string CreatedByName { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.DeletedAt"/>
    public string DeletedAt { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.DeletedBy"/>
    public string DeletedBy { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.DeletedByName"/>
    public string DeletedByName { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.Description"/>
    public string Description { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.EntityType"/>
    public string EntityType { get; set; }

    /// <inheritdoc cref="IDocumentResponse.IncludedVersion"/>
    public DocumentVersionResponse IncludedVersion { get; set; } 
    
    /// <inheritdoc cref="IDocumentResponse.Name"/>
    public string Name { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.ParentFolderUrn"/>
    public string ParentFolderUrn { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.ReservedAt"/>
    public string ReservedAt { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.ReservedBy"/>
    public string ReservedBy { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.ReservedByName"/>
    public string ReservedByName { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.TipVersionUrn"/>
    public string TipVersionUrn { get; set; }

    /// <inheritdoc cref="IDocumentResponse.UpdatedAt"/>
    public string UpdatedAt { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.UpdatedBy"/>
    public string UpdatedBy { get; set; }
    
    /// <inheritdoc cref="IDocumentResponse.UpdatedByName"/>
    public string UpdatedByName { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="urn"></param>
    public DocumentResponse(string urn) => Urn = urn;
}
