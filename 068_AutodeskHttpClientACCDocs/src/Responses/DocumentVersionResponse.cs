/*
 * Mutable model of one document version. It covers approval status, viewer ("bubble") identifiers,
 * storage location, processing and extraction states, and custom attributes. Through
 * IDocumentVersionResponse, the approval status and attribute array are handed out as interface
 * types without copying.
 */
using Autodesk.HttpClient.ACCDocs;

namespace Autodesk.HttpClient.ACCDocs.Responses;

public sealed class DocumentVersionResponse : IDocumentVersionResponse
{
    public string Action { get; set; }
    public ApprovalStatusResponse ApprovalStatus { get; set; }
    public string BubbleUrn { get; set; }
    public string BubbleViewableGuid { get; set; }
    public string BubbleViewableOrder { get; set; }
    public string BubbleViewableUrn { get; set; }
    public string ConformingStatus { get; set; }
    public string CreatedAt { get; set; }
    public string CreatedBy { get; set; }
    public string CreatedByName { get; set; }
    public CustomAttributeResponse[] CustomAttributes { get; set; }
    public string Description { get; set; }
    public string DownloadableResource { get; set; }
    public string EntityType { get; set; }
    public string ExtractionStatus { get; set; }
    public string Id { get; set; }
    public string MimeType { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// The nullable flag and numbers tell "not sent" apart from false or zero.
    /// </summary>
    public bool? PartialExtractionFailure { get; set; }
    public string ProcessingState { get; set; }
    public int? Revision { get; set; }
    public string StorageBucketKey { get; set; }
    public string StorageObjectKey { get; set; }
    public long? StorageSize { get; set; }
    public string StorageUrn { get; set; }
    public string Svf2ExtractionState { get; set; }
    public string UpdatedAt { get; set; }
    public string UpdatedBy { get; set; }
    public string UpdatedByName { get; set; }
    public string UploadFileName { get; set; }
    public string UploadId { get; set; }
    public string Urn { get; set; }
    /// <summary>
    /// Not nullable, so an absent value reads as 0.
    /// </summary>
    public int VersionNumber { get; set; }


    /// <summary>
    /// Hands back the same ApprovalStatusResponse instance typed as the interface, null included.
    /// </summary>
    IApprovalStatusResponse IDocumentVersionResponse.ApprovalStatus => ApprovalStatus;
    /// <summary>
    /// Relies on array covariance: the caller gets this very array. Storing another
    /// ICustomAttributeResponse implementation into it throws ArrayTypeMismatchException.
    /// </summary>
    ICustomAttributeResponse[] IDocumentVersionResponse.CustomAttributes => CustomAttributes;
}
