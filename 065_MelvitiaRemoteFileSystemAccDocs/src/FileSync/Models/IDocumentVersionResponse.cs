/*
 * Read-only view of one document version: storage location, viewer and extraction state, approval
 * status, custom attributes and audit fields. DocumentVersionResponse implements it.
 */
using System;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal interface IDocumentVersionResponse
    {
        string Action { get; }
        IApprovalStatusResponse ApprovalStatus { get; }
        string BubbleUrn { get; }
        string BubbleViewableGuid { get; }
        string BubbleViewableOrder { get; }
        string BubbleViewableUrn { get; }
        string ConformingStatus { get; }
        string CreatedAt { get; }
        string CreatedBy { get; }
        string CreatedByName { get; }
        /// <summary>
        /// May be null, since DocumentVersionResponse returns its settable array unchanged.
        /// </summary>
        ICustomAttributeResponse[] CustomAttributes { get; }
        string Description { get; }
        string DownloadableResource { get; }
        string EntityType { get; }
        string ExtractionStatus { get; }
        string Id { get; }
        string MimeType { get; }
        string Name { get; }
        /// <summary>
        /// These nullable members tell an unreported value (null) apart from false or zero.
        /// </summary>
        bool? PartialExtractionFailure { get; }
        string ProcessingState { get; }
        int? Revision { get; }
        string StorageBucketKey { get; }
        string StorageObjectKey { get; }
        long? StorageSize { get; }
        string StorageUrn { get; }
        string Svf2ExtractionState { get; }
        string UpdatedAt { get; }
        string UpdatedBy { get; }
        string UpdatedByName { get; }
        string UploadFileName { get; }
        string UploadId { get; }
        string Urn { get; }
        int VersionNumber { get; }
    }
}
