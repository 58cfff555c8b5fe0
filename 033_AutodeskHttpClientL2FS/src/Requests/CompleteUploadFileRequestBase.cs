/*
 * Builds the JSON request bodies that finish a file upload, in two variants that differ in a
 * single identifier: a storageId or an uploadId. The abstract base validates and holds the item
 * metadata that both variants share. Each subclass adds its identifier and implements
 * GetRequestContent. That method serialises the metadata through ToJsonNodeUtil, adds the
 * identifier and the relationships, and appends the file id only when one is set. The objects do
 * not change after construction, so the same instance can rebuild the body any number of times.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using Check = Autodesk.Extensions.Check;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public abstract class CompleteUploadFileRequestBase : L2FSRequestWithContext
    {
        /// <summary>
        /// Each override builds a new StringContent from the current property values, so every call
        /// returns a fresh content object.
        /// </summary>
        internal abstract HttpContent GetRequestContent();
        #region Public API
        /// <summary>
        /// FileId is the only string argument with no null check. A null or empty FileId just means
        /// the body has no "id" key. Size has no range check either, so zero or negative values
        /// reach the body unchanged.
        /// </summary>
        protected CompleteUploadFileRequestBase( L2FSContext l2fsContext,
                                                string fileId,
                                                string name,
                                                string parentFolderId,
                                                long size,
                                                string mimeType,
                                                string fileType,
                                                IEnumerable<Relationship> relationships,
                                                string requestId = null)
            : base(l2fsContext, requestId)
        {
            this.FileId = fileId;
            this.Name = name ?? throw new System.ArgumentNullException(nameof(name));
            this.ParentFolderId = parentFolderId ?? throw new System.ArgumentNullException(nameof(parentFolderId));
            this.Size = size;
            this.MimeType = mimeType ?? throw new System.ArgumentNullException( nameof(mimeType));
            this.FileType = fileType ?? throw new System.ArgumentNullException( nameof(fileType));
            // The sequence is kept as passed and not copied, so it is read as it stands when
            // GetRequestContent runs, not as it stood here.
            this.Relationships = relationships ?? throw new System.ArgumentNullException( nameof(relationships));
        }
        public string  FileId { get; }
        public string  Name   { get; }
        public string  ParentFolderId { get; }
        public long Size { get; }
        public string MimeType { get; }
        public string FileType   { get; }
        public IEnumerable<Relationship>  Relationships { get; }
        #endregion Public API
    }

    public class CompleteUploadFileToStorageRequest : CompleteUploadFileRequestBase
    {
        /// <summary>
        /// The base constructor runs first, so a null name, parentFolderId, mimeType, fileType or
        /// relationships is reported before a null storageId.
        /// </summary>
        public CompleteUploadFileToStorageRequest(L2FSContext l2fsContext,
                                                  string storageId,
                                                  string fileId,
                                                  string name,
                                                  string parentFolderId,
                                                  long size,
                                                  string mimeType,
                                                  string fileType,
                                                  IEnumerable<Relationship> relationships,
                                                  string requestId = null)
            : base(l2fsContext,
                  fileId,
                  name,
                  parentFolderId,
                  size,
                  mimeType,
                  fileType,
                  relationships,
                  requestId )
        {
            this.StorageId = storageId ?? throw new System.ArgumentNullException(nameof(storageId));
        }

        public string StorageId { get;  }

        internal override HttpContent GetRequestContent()
        {
            var jroot = new JsonObject();
            jroot.Add("components",
                      ToJsonNodeUtil.FileComponentsToJson(this.Name,
                                                          this.ParentFolderId,
                                                          this.MimeType,
                                                          this.FileType,
                                                          this.Size));
            // JsonObject keeps insertion order, so the body reads components, storageId,
            // relationships and then, if present, id.
            jroot.Add( "storageId",   this.StorageId );
            jroot.Add( "relationships",   ToJsonNodeUtil.RelationshipsToJson(this.Relationships));

            // Example: FileId "f1" adds "id":"f1" as the last key, while a FileId of null or ""
            // leaves the key out entirely.
            if (!string.IsNullOrEmpty(this.FileId))
            {
                jroot.Add("id", this.FileId);
            }

            // A StringContent built with Encoding.UTF8 and this media type sends the header
            // Content-Type: application/json; charset=utf-8.
            return new StringContent(jroot.ToJsonString(), Encoding.UTF8, "application/json");
        }
    }
    public class CompleteUploadFileToURLsRequest : CompleteUploadFileRequestBase
    {
        #region Public API
        public CompleteUploadFileToURLsRequest(L2FSContext l2fsContext,
                                               string uploadId,
                                               string fileId,
                                               string name,
                                               string parentFolderId,
                                               long size,
                                               string mimeType,
                                               string fileType,
                                               IEnumerable<Relationship> relationships,
                                               string requestId = null)
            : base( l2fsContext,
                  fileId,
                  name,
                  parentFolderId,
                  size,
                  mimeType,
                  fileType,
                  relationships,
                  requestId )
        {
            // Checks run in the same order as the storage variant: the base arguments first, then
            // uploadId.
            this.UploadId = uploadId ?? throw new System.ArgumentNullException(nameof(uploadId ));
        }

        public string UploadId { get; }

        internal override HttpContent GetRequestContent()
        {
            var jroot = new JsonObject();
            jroot.Add("components",
                      ToJsonNodeUtil.FileComponentsToJson(this.Name,
                                                          this.ParentFolderId,
                                                          this.MimeType,
                                                          this.FileType,
                                                          this.Size));

            // This key is the only difference from the storage variant's body; components,
            // relationships and the optional id are built the same way.
            jroot.Add( "uploadId", this.UploadId );
            jroot.Add( "relationships", ToJsonNodeUtil.RelationshipsToJson(this.Relationships));

            if (!string.IsNullOrEmpty(this.FileId))
            {
                jroot.Add("id", this.FileId);
            }

            return new StringContent(jroot.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
