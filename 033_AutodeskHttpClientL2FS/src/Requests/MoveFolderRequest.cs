/*
 * Describes moving a folder under a new parent. The folder name, folder id and destination id are
 * each passed to Check.IsNotNullOrWhitespace before being stored. The body can be built only
 * through the IMoveFolderRequest interface and carries just the destination folder id.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class MoveFolderRequest : L2FSRequestWithContext, IMoveFolderRequest
    {
        #region Public API
        public MoveFolderRequest( IL2FSContext l2fsContext,
                                  string      folderName,
                                  string      folderId,
                                  string      destinationFolderId,
                                  string      requestId = null)
            : base(l2fsContext, requestId)
        {
            // These checks run after the base constructor, so a null context is reported before
            // any of them.
            Check.IsNotNullOrWhitespace(folderName, nameof( folderName ));
            Check.IsNotNullOrWhitespace(folderId, nameof(folderId));
            Check.IsNotNullOrWhitespace(destinationFolderId, nameof(destinationFolderId));
            this.FolderName   = folderName;
            this.FolderId   = folderId;
            this.DestinationParentFolderId   = destinationFolderId;
        }

        public string FolderName { get; }
        public string FolderId { get; }
        public string DestinationParentFolderId { get; }

        /// <summary>
        /// Explicit interface implementation: the method can be reached only through an
        /// IMoveFolderRequest reference, not on a MoveFolderRequest variable. FolderName and
        /// FolderId do not appear in the JSON.
        /// </summary>
        HttpContent IMoveFolderRequest.GetRequestContent()
        {
            var jsonParams = new JsonObject
            {
                ["destinationFolderId"] = DestinationParentFolderId
            };
            return new StringContent(jsonParams.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
