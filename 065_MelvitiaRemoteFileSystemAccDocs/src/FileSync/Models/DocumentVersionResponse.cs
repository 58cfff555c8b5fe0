/*
 * Deserialization target for one version of a document, reached through
 * DocumentResponse.IncludedVersion and read through IDocumentVersionResponse. Plain settable
 * properties let the serializer fill each field by name. Nested approval status and custom
 * attributes are held as concrete types. Explicit interface implementations expose them as their
 * interfaces.
 */
namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal sealed class DocumentVersionResponse : IDocumentVersionResponse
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
        /// Nullable, like Revision and StorageSize, so an absent value stays null instead of
        /// reading as false or 0.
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
        /// Not nullable, so a missing version number deserializes as 0.
        /// </summary>
        public int VersionNumber { get; set; }

        IApprovalStatusResponse IDocumentVersionResponse.ApprovalStatus => ApprovalStatus;
        /// <summary>
        /// Returns the same array through array covariance, so storing a different
        /// ICustomAttributeResponse implementation into it through this view throws
        /// ArrayTypeMismatchException.
        /// </summary>
        ICustomAttributeResponse[] IDocumentVersionResponse.CustomAttributes => CustomAttributes;
    }
}
