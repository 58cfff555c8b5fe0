/*
 * Wraps the deserialized sync item of a finished upload in a public FileSyncItem built from it.
 */
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public class CompleteUploadFileResponse
    {
        internal CompleteUploadFileResponse(JsonDeserialization.Responses.Entities.SyncItem uploadedFile)
        {
            UploadedFile = new FileSyncItem(uploadedFile);
        }

        public FileSyncItem UploadedFile { get; }
    }
}
