/*
 * Holds the folder returned by a create-folder call, already as a public FolderSyncItem.
 */
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public class CreateFolderResponse
    {
        internal CreateFolderResponse(FolderSyncItem createdFolder)
        {
            CreatedFolder = createdFolder;
        }

        public FolderSyncItem CreatedFolder { get; }
    }
}
