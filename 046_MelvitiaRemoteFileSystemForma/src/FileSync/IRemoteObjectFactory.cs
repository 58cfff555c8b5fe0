/*
 * Builds remote file and folder objects from service responses, adding project, user and root
 * folder context. Folders also take their parent URN and get the root id as a string and as a
 * FileSystemId.
 */
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Autodesk.HttpClient.Forma.Responses;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal interface IRemoteObjectFactory
    {
        IRemoteFile CreateRemoteFile(IDocumentResponse doc, string projectId, string userId, string rootFolderUniqueId);

        IRemoteFolder CreateRemoteFolder(
                IFolderResponse folder,
                string parentUrn,
                string projectId,
                string userId,
                string rootFolderId,
                FileSystemId rootFolderUniqueId);
    }
}
