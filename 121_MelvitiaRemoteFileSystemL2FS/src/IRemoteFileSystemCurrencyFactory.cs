using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Turns the L2FS service's items into the remote files and folders of the engine.</summary>
    internal interface IRemoteFileSystemCurrencyFactory
    {
        IRemoteFile CreateRemoteFile(FileSyncItem item, IFileSystemId parentId, ProjectId projectId);

        IRemoteFile CreateRemoteFile(FileSyncItem item, FileSystemId fileId, IFileSystemId parentId);

        IRemoteFile CreateRemoteFile(FileSyncItem item, FileSystemId fileId, IFileSystemId parentId, string newName);

        IRemoteFolder CreateRemoteFolder(IProjectAttributes projectAttributes, IFileSystemId parentId);

        IRemoteFolder CreateRemoteFolder(FolderSyncItem folderSyncItem, ProjectId projectId);

        IRemoteFolder CreateRemoteFolder(FolderSyncItem folderSyncItem, FileSystemId folderId, IFileSystemId parentId);

        IRemoteFolder CreateRemoteFolder(FolderSyncItem folderSyncItem, FileSystemId folderId, IFileSystemId parentId, string customName);
    }
}
