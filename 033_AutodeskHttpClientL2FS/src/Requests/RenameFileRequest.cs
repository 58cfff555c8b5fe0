/*
 * Builds the body for renaming a file. The new name is nested as components.itemProperties.name,
 * and the file id stays a property outside the body.
 */
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public class RenameFileRequest : L2FSRequestWithContext
    {
        #region Public API
        public RenameFileRequest( L2FSContext l2fsContext,
                                  string fileId,
                                  string newFileName,
                                  string requestId = null)
            :base(l2fsContext, requestId)
        {
            // Neither value is checked, and a null new name is written as JSON null.
            this.FileId   = fileId;
            this.NewFileName   = newFileName;
        }
        public string FileId { get; }
        public string NewFileName { get; }

        internal HttpContent GetRequestContent()
        {
            // Example: new name "b.txt" gives {"components":{"itemProperties":{"name":"b.txt"}}},
            // the same shape RenameFolderRequest produces.
            var itemProps = new JsonObject
            {
                ["components"] = new JsonObject
                {
                    ["itemProperties"] = new JsonObject
                    {
                        ["name"] = NewFileName
                    }
                }
            };
            return new StringContent(itemProps.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
