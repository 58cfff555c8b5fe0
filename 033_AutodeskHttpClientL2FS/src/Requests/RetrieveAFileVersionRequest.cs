/*
 * Identifies one version of a file by its file id and version id, and both are required.
 * GetDownloadUrlRequest takes the same pair unchecked, whereas here a null for either throws
 * ArgumentNullException.
 */
using System;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class RetrieveAFileVersionRequest : L2FSRequestWithContext
    {
        #region Public API
        public RetrieveAFileVersionRequest(L2FSContext l2fsContext,
                                           string      fileId,
                                           string      versionId,
                                           string      requestId = null)
            :base( l2fsContext, requestId )
        {
            this.FileId   = fileId ?? throw new System.ArgumentNullException( nameof( fileId ));
            this.VersionId   = versionId ?? throw new System.ArgumentNullException( nameof( versionId ));
        }
       public string FileId { get; }
       public string VersionId { get;  }
        #endregion Public API
    }
}
