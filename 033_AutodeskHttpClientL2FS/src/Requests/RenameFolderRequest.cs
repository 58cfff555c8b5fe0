/*
 * Builds the body for renaming a folder with the same nesting as a file rename,
 * components.itemProperties.name. The folder id is held as a property and is not serialized.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public class RenameFolderRequest : L2FSRequestWithContext
    {
        #region Public API
        public RenameFolderRequest(L2FSContext l2fsContext, string folderId, string newFolderName, string requestId = null)
            :base( l2fsContext, requestId )
        {
            // There are no null checks, so a null name is serialized as JSON null rather than
            // rejected.
            this.FolderId   = folderId;
            this.NewFolderName   = newFolderName;
        }

        public string FolderId { get; }
        public string NewFolderName { get; }

        internal HttpContent GetRequestContent()
        {
            // Example: "Archive" gives {"components":{"itemProperties":{"name":"Archive"}}}.
            var itemProps = new JsonObject
            {
                ["components"] = new JsonObject
                {
                    ["itemProperties"] = new JsonObject
                    {
                        ["name"] = NewFolderName
                    }
                }
            };
            return new StringContent(itemProps.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
