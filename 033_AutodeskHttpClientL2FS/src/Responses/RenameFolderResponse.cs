/*
 * Exposes the renamed folder by wrapping its deserialized sync item in a public FolderSyncItem.
 */
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public sealed class RenameFolderResponse
    {
        internal RenameFolderResponse(JsonDeserialization.Responses.Entities.SyncItem renamedFolder)
        {
            RenamedFolder = new FolderSyncItem(renamedFolder);
        }

        public FolderSyncItem RenamedFolder { get; }
    }
}
