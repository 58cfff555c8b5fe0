/*
 * Holds the context and the id of a folder to delete. The id is stored as given, null included,
 * and no body is built.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public class DeleteFolderRequest : L2FSRequestWithContext
    {
        #region Public API
        public DeleteFolderRequest(L2FSContext l2fsContext, string folderId, string requestId = null)
            :base( l2fsContext, requestId )
        {
            this.FolderId   = folderId;
        }
        public string FolderId { get; }
        #endregion Public API
    }
}
