/*
 * Wraps the deserialized sync item of a moved file in a public FileSyncItem.
 */
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public class MoveFileResponse
    {
        internal MoveFileResponse(JsonDeserialization.Responses.Entities.SyncItem movedFile)
        {
            MovedFile = new FileSyncItem(movedFile);
        }

        public FileSyncItem MovedFile { get; }
    }
}
