/*
 * Works out where a "Related data" folder should go under the target folder, as a path relative to
 * the mounted drive's workspace root, which the constructor captures once. The folder name comes
 * only from the first source path. If that path is an existing file, its name without extension is
 * used. Otherwise the last segment gets " (1)" appended.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.ExtensionMethods;
using Directory = Autodesk.Common.IO.Directory;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Supports obtaining related data folder based on the given iDrive drive and file system
    /// </summary>
    internal sealed class AutodeskDocsRelatedDataFolderLocator : IRelatedDataFolderLocator
    {
        private readonly FolderPath _destinationDriveRoot;
        private readonly IFileSystem _fileSystem;

        public AutodeskDocsRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive, IFileSystem fileSystem)
        {
            Check.IsNotNull(mountedDrive, nameof(mountedDrive));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            _destinationDriveRoot = mountedDrive.GetWorkspaceLocation();
            _fileSystem = fileSystem;
        }

        public FolderRelativePath GetRelatedDataFolderRelativeToDriveRoot(IEnumerable<IFileSystemPath> sourceFileSystemPaths,
            FolderPath targetFolderPath)
        {
            string folderName;
            // Only the first entry matters, and First() throws InvalidOperationException on an
            // empty sequence, so callers must pass at least one path.
            string sourceFsPath = sourceFileSystemPaths.First().Value;
            if (_fileSystem.FileExists(sourceFsPath))
            {
                folderName = Path.GetFileNameWithoutExtension(sourceFsPath);
            }
            else
            {
                var sourceDirInfo = new DirectoryInfo(sourceFsPath);
                // DirectoryInfo.Name takes the last path segment without touching the disk, e.g.
                // C:\data\Survey gives "Survey (1)".
                folderName = $"{sourceDirInfo.Name} (1)";
            }

            // Example: source C:\a\Plan.dwg and target D:\Drive\Proj give
            // D:\Drive\Proj\Plan\Related data, which is then made relative to the workspace root.
            string dataFolderFullPath = Path.Combine(targetFolderPath.Value, folderName, "Related data");
            return Directory.RelativePathFromFullPath(_destinationDriveRoot.Value, dataFolderFullPath).ToFolderRelativePath();
        }
    }
}
