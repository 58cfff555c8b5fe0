using Autodesk.Extensions;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    /// <summary>
    /// Retrieve File Version Response Object.
    /// </summary>
    public sealed class RetrieveAFileVersionResponse
    {
        internal RetrieveAFileVersionResponse(JsonDeserialization.Responses.Entities.FileVersionItem fileVersionItem)
        {
            Check.IsNotNull(fileVersionItem, nameof(fileVersionItem));
            // Converts the raw version item into the public entity model.
            FileVersionItem = new FileVersionItem(fileVersionItem);
        }

        /// <summary>
        /// the file version item object from the server.
        /// </summary>
        public FileVersionItem FileVersionItem { get; }
    }
}
