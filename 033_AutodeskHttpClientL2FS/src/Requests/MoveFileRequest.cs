/*
 * Builds the body for moving a file. Only the destination folder id goes into the JSON; FileId is
 * held as a property and is not written to the body.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public class MoveFileRequest : L2FSRequestWithContext
    {
        #region Public API
        public MoveFileRequest(L2FSContext l2fsContext,
                                string fileId,
                                string destinationFolderId,
                                string requestId = null)
            : base( l2fsContext, requestId )
        {
            this.FileId   = fileId;
            this.DestinationFolderId   = destinationFolderId;
        }
        public string FileId { get; }
        public string DestinationFolderId { get; }

        internal HttpContent GetRequestContent()
        {
            // Example: destination "d9" gives {"destinationFolderId":"d9"}, and a null destination
            // gives {"destinationFolderId":null}, since nothing checks it.
            var jsonParams = new JsonObject
            {
                ["destinationFolderId"] = DestinationFolderId
            };
            return new StringContent(jsonParams.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
