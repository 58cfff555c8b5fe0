/*
 * Disposes of workspace entities removed as duplicates. Entities that are not hydrated are
 * deleted. Hydrated ones are moved into a fixed-name folder in the workspace's parent directory,
 * under a name that does not clash with a file already there. Every file-system call uses extended
 * paths, while names are combined as plain paths.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Common.Utilities.ExtensionMethods;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
    internal sealed class WorkspaceScannerDuplicateArchiver : IWorkspaceScannerDuplicateArchiver
    {
        private const string RemovedDuplicatesDirectoryName = "DC_RemovedDuplicates";
        /// <summary>
        /// Numbered suffixes run from 1 up to 999. Attempt 1000 uses a random GUID name, and a
        /// clash even then ends the search with an IOException.
        /// </summary>
        private const int MaxRenameAttempts = 1000;

        private readonly IFileSystem _fileSystem;
        private readonly IWorkspaceLocationProvider _workspaceLocationProvider;

        public WorkspaceScannerDuplicateArchiver(
            IFileSystem filesystem,
            IWorkspaceLocationProvider workspaceLocationProvider)
        {
            Check.IsNotNull(filesystem, nameof(filesystem));
            Check.IsNotNull(workspaceLocationProvider, nameof(workspaceLocationProvider));
            _fileSystem = filesystem;
            _workspaceLocationProvider = workspaceLocationProvider;
        }

        public void ArchiveEntity(IWorkspaceGatheredEntity entity)
        {
            var entityPath = entity.FileSystemPath;
            var entityExtendedPath = entityPath.GetExtendedPath();

            if (!entity.IsHydrated)
            {
                // Avoid hassle of de-hydrating duplicates in unique directory to support deletion.
                _fileSystem.FileDelete(entityExtendedPath);
                return;
            }

            var archiveDirectory = GetArchiveDirectory();
            var archiveExtendedDirectory = archiveDirectory.GetExtendedPath();
            // The archive folder is created on first use and reused afterwards.
            if (!_fileSystem.DirectoryExists(archiveExtendedDirectory))
            {
                _fileSystem.CreateDirectory(archiveExtendedDirectory);
            }

            var destinationPath = GetValidDestinationPath(entityPath, archiveDirectory);
            var destinationExtendedPath = destinationPath.GetExtendedPath();

            _fileSystem.FileMove(entityExtendedPath, destinationExtendedPath);
        }

        /// <summary>
        /// The archive sits beside the workspace rather than inside it. If no parent directory can
        /// be determined, this throws DirectoryNotFoundException before anything is moved.
        /// </summary>
        private string GetArchiveDirectory()
        {
            var workspacePath = _workspaceLocationProvider.WorkspacePath;
            var parentDirectory = _fileSystem.GetParentDirectoryFullName(workspacePath);

            if (string.IsNullOrWhiteSpace(parentDirectory))
            {
                throw new DirectoryNotFoundException("Failed to determine parent of workspace directory");
            }
            
            return Path.Combine(parentDirectory, RemovedDuplicatesDirectoryName);
        }

        /// <summary>
        /// Starts from the source's own file name in the archive folder. While a file of that name
        /// exists, it tries numbered variants: "report.txt" is tried first, then "report (1).txt",
        /// "report (2).txt" and so on.
        /// </summary>
        private string GetValidDestinationPath(FileSystemPath sourcePath, string archiveDirectory)
        {
            var fileName = Path.GetFileName(sourcePath);
            var destinationPath = Path.Combine(archiveDirectory, fileName);

            // Avoid name collisions
            var attempt = 0;
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            var fileExtension = Path.GetExtension(fileName);
            while (_fileSystem.FileExists(destinationPath.GetExtendedPath()))
            {
                attempt++;
                if (attempt > MaxRenameAttempts)
                {
                    throw new IOException($"Failed to find a valid destination path for '{fileName}' in '{archiveDirectory}' after {MaxRenameAttempts} attempts.");
                }

                var newFileName = $"{fileNameWithoutExtension} ({attempt}){fileExtension}";
                if (attempt == MaxRenameAttempts)
                {
                    newFileName = fileNameWithoutExtension + " (" + Guid.NewGuid().ToString("N") + ")" + fileExtension;
                }

                destinationPath = Path.Combine(archiveDirectory, newFileName);
            }

            return destinationPath;
        }
    }
}
