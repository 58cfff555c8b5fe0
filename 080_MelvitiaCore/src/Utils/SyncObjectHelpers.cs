/*
 * Builds file-system object information from sync-engine files and folders, copying id, name, path
 * and timestamps so that both kinds share one model.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;

namespace Melvitia.Core.Utils
{
    /// <summary> 
    /// Helper methods for converting between SyncEngine's and our models.
    /// </summary> 
    public static class SyncObjectHelpers
    {
        /// <summary>
        /// Convert SyncFile to FileSystemInfo
        /// </summary>
        public static IFileSystemObjectInformation ToFileSystemInfo(this SyncFile file, RelativePath relativePath)
        {
            // The file overload receives its path already as a RelativePath and carries the file's
            // size.
            return new FileSystemObjectInformation(
                IFileSystemObjectInformation.Type.File,
                file.ToFileSystemId(),
                new FileSystemName(file.Name),
                relativePath,
                file.CreatedAt,
                file.ModifiedAt,
                file.Size
            );
        }

        /// <summary>
        /// Convert SyncFolder to FileSystemInfo.
        /// </summary>
        public static IFileSystemObjectInformation ToFileSystemInfo(this SyncFolder folder, string relativePath)
        {
            // Folders take a plain string path, wrapped here in a RelativePath, and always report
            // size 0.
            return new FileSystemObjectInformation(
                IFileSystemObjectInformation.Type.Folder,
                folder.ToFileSystemId(),
                new FileSystemName(folder.Name),
                new RelativePath(relativePath),
                folder.CreatedAt,
                folder.ModifiedAt,
                0
            );
        }
    }
}
