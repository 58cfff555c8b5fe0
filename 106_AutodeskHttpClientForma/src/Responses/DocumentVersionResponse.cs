using Autodesk.HttpClient.Common;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Represents a document version in a document results result in the Autodesk Construction Cloud
/// <a href="https://aps.autodesk.com/en/docs/acc/v1/reference/http/docs-items-GET/">
/// Get versioned items (documents) within a folder
/// </a>
/// </summary>
public sealed class DocumentVersionResponse : IDocumentVersionResponse
{
    /// <inheritdoc cref="IDocumentVersionResponse.Action"/>
    public string Action { get; set; }

    /// <inheritdoc />
    public ApprovalStatusResponse ApprovalStatus { get; set; }

    /// <summary>
    /// The public property has the concrete type so the deserializer can instantiate it; this
    /// explicit member exposes it through the interface. It returns null whenever the response
    /// carried no approval status.
    /// </summary>
    IApprovalStatusResponse IDocumentVersionResponse.ApprovalStatus => ApprovalStatus;

    /// <inheritdoc />
    public string BubbleUrn { get; set; }

    /// <inheritdoc />
    public string BubbleViewableGuid { get; set; }

    /// <inheritdoc />
    public string BubbleViewableOrder { get; set; }

    /// <inheritdoc />
    public string BubbleViewableUrn { get; set; }

    /// <inheritdoc />
    public string ConformingStatus { get; set; }
    
    /// <inheritdoc cref="IDocumentVersionResponse.CreatedAt"/>
    public string CreatedAt { get; set; }
    
    /// <inheritdoc cref="IDocumentVersionResponse.CreatedBy"/>
    public string CreatedBy { get; set; }
    
    /// <inheritdoc cref="IDocumentVersionResponse.CreatedByName"/>
    public string CreatedByName { get; set; }

    /// <inheritdoc />
    public CustomAttributeResponse[] CustomAttributes { get; set; }

    /// <summary>
    /// Array covariance lets the CustomAttributeResponse array be returned as an
    /// ICustomAttributeResponse array without copying. The array is the same instance, so storing
    /// any other ICustomAttributeResponse implementation into it through the interface throws
    /// ArrayTypeMismatchException at run time. A missing attribute list comes back as null, not
    /// empty.
    /// </summary>
    ICustomAttributeResponse[] IDocumentVersionResponse.CustomAttributes => CustomAttributes;

    /// <inheritdoc cref="IDocumentVersionResponse.Description"/>
    public string Description { get; set; }

    /// <inheritdoc />
    public string DownloadableResource { get; set; }

    /// <inheritdoc cref="IDocumentVersionResponse.EntityType"/>
    public string EntityType { get; set; }

    /// <inheritdoc />
    public string ExtractionStatus { get; set; }

    /// <inheritdoc />
    public string Id { get; set; }

    /// <inheritdoc />
    public string MimeType { get; set; }

    /// <inheritdoc cref="IDocumentVersionResponse.Name"/>
    public string Name { get; set; }

    /// <inheritdoc />
    public bool? PartialExtractionFailure { get; set; }

    /// <inheritdoc />
    public string ProcessingState { get; set; }

    /// <inheritdoc />
    public int? Revision { get; set; }

    /// <inheritdoc />
    public string StorageBucketKey { get; set; }

    /// <inheritdoc />
    public string StorageObjectKey { get; set; }

    /// <inheritdoc />
    public long? StorageSize { get; set; }

    /// <inheritdoc />
    public string StorageUrn { get; set; }

    /// <inheritdoc />
    public string Svf2ExtractionState { get; set; }

    /// <inheritdoc cref="IDocumentVersionResponse.UpdatedAt"/>
    public string UpdatedAt { get; set; }
    
    /// <inheritdoc cref="IDocumentVersionResponse.UpdatedBy"/>
    public string UpdatedBy { get; set; }
    
    /// <inheritdoc cref="IDocumentVersionResponse.UpdatedByName"/>
    public string UpdatedByName { get; set; }

    /// <inheritdoc />
    public string UploadFileName { get; set; }

    /// <inheritdoc />
    public string UploadId { get; set; }

    /// <inheritdoc />
    public string Urn { get; set; }

    /// <inheritdoc />
    public int VersionNumber { get; set; }
}
