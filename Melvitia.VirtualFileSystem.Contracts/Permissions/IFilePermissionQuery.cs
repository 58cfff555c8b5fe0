using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.VirtualFileSystem.Contracts.Permissions
{
    /// <summary>Answers whether items under a folder are read-only for the user.</summary>
    public interface IFilePermissionQuery
    {
        bool IsReadOnly(FileSystemId parentFolderId, FileSystemId subscriptionFolderId);

        bool IsReadOnly(string parentFolderUrn);
    }
}
