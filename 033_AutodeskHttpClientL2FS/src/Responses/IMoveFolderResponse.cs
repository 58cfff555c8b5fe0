/*
 * Result of a folder move, which exposes the moved folder.
 */
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public interface IMoveFolderResponse
    {
        FolderSyncItem MovedFolder { get; }
    }
}
