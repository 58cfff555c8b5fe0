/*
 * Moves a project folder's files into an archive folder, then removes the project folder once no
 * files are left in it. The archive root is resolved lazily from the workspace location manager
 * the first time it is used. Files are moved one by one through a recursive walk that recreates
 * the folder tree under the archive. A move that fails with CloudFileProviderNotRunningHResult
 * leaves that file in place, and the walk goes on.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.Migrations.BulkChanges
{
    /// <summary>
    /// This internal class is only used as an implementation for <see cref="IBulkChangesMigratorArchiver"/>.
    /// </summary>
    internal sealed class BulkChangesMigratorArchiver : IBulkChangesMigratorArchiver
    {
        public BulkChangesMigratorArchiver(
            IWorkspaceLocationManager workspaceLocationManager,
            IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
            // The Lazy defers CreateArchiveRoot until ArchiveRoot is first read and runs it at
            // most once per instance, so every archive call on this instance uses the same root.
            _lazyArchiveRoot = new Lazy<FolderPath>(() => CreateArchiveRoot(workspaceLocationManager));
        }

        public FolderPath ArchiveRoot => _lazyArchiveRoot.Value;

        public void ArchiveProject(FolderPath projectRoot)
        {
            // The archived folder keeps the project folder's last name segment; for example, a
            // project at C:\Work\ProjA goes to ArchiveRoot\ProjA.
            string archivedProjectPath = Path.Combine(ArchiveRoot, Path.GetFileName(projectRoot));

            if (!_fileSystem.DirectoryExists(ArchiveRoot))
            {
                _fileSystem.CreateDirectory(ArchiveRoot);
            }

            MoveDirectoryContentsRecursive(projectRoot, archivedProjectPath);

            // The project folder is only deleted when no files are left in it, so files skipped
            // with the cloud-provider error stay in place rather than being lost.
            if (!ContainsFiles(projectRoot))
            {
                _fileSystem.DirectoryDelete(projectRoot, true);
            }
        }

        private bool ContainsFiles(string dir)
        {
            // Recursive: true when a file exists at any depth, so a tree of empty folders counts
            // as empty and can be deleted.
            return _fileSystem.GetDirectoryFiles(dir).Any()
                || _fileSystem.GetSubDirectories(dir).Any(ContainsFiles);
        }

        private void MoveDirectoryContentsRecursive(string sourceDir, string destDir)
        {
            destDir = destDir.GetExtendedPath();
            
            if (!_fileSystem.DirectoryExists(destDir))
            {
                _fileSystem.CreateDirectory(destDir);
            }

            // ToArray takes the file list before any move, so files leaving the folder do not
            // disturb the loop.
            foreach (string file in _fileSystem.GetDirectoryFiles(sourceDir).ToArray())
            {
                string fileName = Path.GetFileName(file);
                string destFile = Path.Combine(destDir, fileName);

                try
                {
                    _fileSystem.FileMove(file.GetExtendedPath(), destFile.GetExtendedPath());
                }
                catch (IOException ioException) when (ioException.HResult == CloudFileProviderNotRunningHResult)
                {
                }
            }

            // Subfolders are walked after the files. The source folders stay behind, either empty
            // or holding skipped files, for ArchiveProject to delete or keep.
            foreach (string dir in _fileSystem.GetSubDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(dir);
                string destSubDir = Path.Combine(destDir, dirName);
                MoveDirectoryContentsRecursive(dir, destSubDir);
            }
        }

        private static FolderPath CreateArchiveRoot(IWorkspaceLocationManager workspaceLocationManager)
        {
            return workspaceLocationManager.CreatePathForArchivedWorkspace().ToFolderPath();
        }

        private const int CloudFileProviderNotRunningHResult = -2147024534;

        private readonly IFileSystem _fileSystem;
        private readonly Lazy<FolderPath> _lazyArchiveRoot;
    }
}
