/*
 * Builds the body for creating a folder as a nested components.itemProperties object. It carries
 * the parent folder id and the name, sets hidden to false and fixes type to "Folder".
 */
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public class CreateFolderRequest : L2FSRequestWithContext
    {
        #region Public API
        public CreateFolderRequest(L2FSContext l2fsContext,
                             string parentFolderId,
                             string folderName,
                             string requestId = null)
            :base(l2fsContext, requestId)
        {
            // Neither the id nor the name is checked here, and a null value is written as JSON
            // null in the body.
            this.ParentFolderId   = parentFolderId;
            this.FolderName   = folderName;
        }
        public string ParentFolderId { get; }
        public string FolderName { get; }

        internal HttpContent GetRequestContent()
        {
            // Example: parent "p1" and name "Docs" give
            // {"components":{"itemProperties":{"hidden":false,"parentFolderId":"p1","name":"Docs","type":"Folder"}}}.
            var itemProps = new JsonObject
            {
                ["components"] = new JsonObject
                {
                    ["itemProperties"] = new JsonObject
                    {
                        ["hidden"] = false,
                        ["parentFolderId"] = ParentFolderId,
                        ["name"] = FolderName,
                        ["type"] = "Folder"
                    }
                }
            };
            return new StringContent(itemProps.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
