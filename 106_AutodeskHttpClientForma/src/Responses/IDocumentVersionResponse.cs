namespace Autodesk.HttpClient.Forma.Responses;
/// <summary>
/// Read-only view of one document version. Only getters exist, so callers cannot change a version
/// through this contract. Timestamps are kept as strings and are not parsed here.
/// </summary>
public interface IDocumentVersionResponse
{
    string Action {get;}
    IApprovalStatusResponse ApprovalStatus {get;}
    string BubbleUrn {get;}
    string BubbleViewableGuid {get;}
    string BubbleViewableOrder {get;}
    string BubbleViewableUrn {get;}
    string ConformingStatus { get; }
    string CreatedAt {get;}
    string CreatedBy { get; }
    string CreatedByName {get;}
    ICustomAttributeResponse[] CustomAttributes {get;}
    string Description {get;}
    string DownloadableResource { get; }
    string EntityType { get; }
    string ExtractionStatus { get; }
    string Id { get; }
    string MimeType { get; }
    string Name { get; }
    /// <summary>
    /// Nullable, so a missing flag stays distinct from false; callers must handle null.
    /// </summary>
    bool? PartialExtractionFailure { get; }
    string ProcessingState { get; }
    int? Revision { get; }
    string StorageBucketKey { get; }
    string StorageObjectKey { get; }
    long? StorageSize { get; }
    string StorageUrn {get;}
    string Svf2ExtractionState { get; }
    string UpdatedAt { get; }
    string UpdatedBy { get; }
    string UpdatedByName { get; }
    string UploadFileName { get; }
    string UploadId { get; }
    string Urn { get; }
    /// <summary>
    /// Non-nullable, unlike Revision, so a missing value reads as zero.
    /// </summary>
    int VersionNumber { get; }
}
