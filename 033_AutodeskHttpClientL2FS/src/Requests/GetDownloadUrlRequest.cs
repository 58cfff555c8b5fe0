/*
 * Carries the file id and version id for a download-URL lookup and has no request body of its own.
 * Both ids are stored unchecked, so either may be null.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public class GetDownloadUrlRequest : L2FSRequestWithContext
    {
        #region Public API
        public GetDownloadUrlRequest(L2FSContext l2fsContext, 
                                     string fileId,
                                     string versionId,
                                     string requestId = null)
            :base( l2fsContext, requestId )
        {
            this.FileId   = fileId;
            this.VersionId   = versionId;
        }
        public string FileId { get; }
        public string VersionId { get;  }
        #endregion Public API
    }
}
