/*
 * Exposes the renamed file by wrapping its deserialized sync item in a public FileSyncItem.
 */
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public sealed class RenameFileResponse
    {
        internal RenameFileResponse(JsonDeserialization.Responses.Entities.SyncItem renamedFile)
        {
            RenamedFile = new FileSyncItem(renamedFile);
        }

        public FileSyncItem RenamedFile { get; }
    }
}
