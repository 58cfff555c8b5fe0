/*
 * Carries the context and the id of a file to delete. It has no body builder, and fileId is stored
 * without a null check.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public class DeleteFileRequest : L2FSRequestWithContext
    {
        #region Public API
        public DeleteFileRequest(L2FSContext l2fsContext,
                                 string fileId,
                                 string requestId = null)
            :base(l2fsContext, requestId)
        {
            this.FileId   = fileId;
        }
        public string FileId { get; }
        #endregion Public API
    }
}
