/*
 * Turns a selection of files and folders into a flat set of file paths plus a set of empty
 * folders. ExpandSourceFolders checks for cancellation and delegates to ExpandFolders.
 * ExpandFolders keeps each selected file and, for each selected directory, gathers its files
 * recursively and its empty descendant folders. Hidden entries are filtered out by reading
 * attributes through the injected file system. Paths that HasLongPath flags either raise
 * PathTooLongException or are dropped, depending on the caller's flag. Cancellation is checked
 * between the enumeration and filtering steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using File = Autodesk.Common.IO.File;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Provides lists of files and folders in a folder path hierarchy
    /// </summary>
    internal sealed class FolderExpander : IFolderExpander
    {
        private IDataSetGathererFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;

        public FolderExpander(IDataSetGathererFileSystem fileSystem, IFileSystemUtils fileSystemUtils)
        {
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
        }

        public IExpandSourceFoldersResult ExpandSourceFolders(IEnumerable<IFileSystemPath> filesAndFolders,
            CancellationToken cancellationToken)
        {
            // An empty selection is rejected before any file system access.
            if (!filesAndFolders.Any())
            {
                throw new ArgumentOutOfRangeException("filesAndFolders", "filesAndFolders unexpectedly empty");
            }

            var (expandedFiles, emptyFolders) = ExpandFoldersWithEvents(filesAndFolders, cancellationToken);
            return new ExpandSourceFoldersResult(expandedFiles, emptyFolders);
        }

        /// <summary>
        /// Returns descendant directories that are not hidden and hold no non-hidden files or
        /// subfolders. For example, if A holds an empty B and a C containing only a hidden file,
        /// both B and C are returned.
        /// </summary>
        private IReadOnlyCollection<FolderPath> GetAllValidFolderPathsRecursively(FolderPath folderPath,
            bool shouldThrowLongPathException, CancellationToken cancellationToken)
        {
            IEnumerable<string> descendants = _fileSystem.GetAllDescendantDirectories(folderPath);
            var longFolderPaths = descendants.Where(p => _fileSystemUtils.HasLongPath(p)).ToList();
            if (longFolderPaths.Any())
            {
                if (shouldThrowLongPathException) 
                {
                    ThrowLongPathException(longFolderPaths);
                }
                descendants = descendants.Except(longFolderPaths);
            }
            // Checked after the long-path scan and before the per-directory attribute reads, which
            // cost a file system call per folder.
            cancellationToken.ThrowIfCancellationRequested();
            return descendants.WithCancellation(cancellationToken)
                              .Where(IsEmptyNonHiddenDirectory)
                              .ToFolderPaths();
        }

        /// <summary>
        /// Reads the whole recursive listing into a list first. Long-path handling and hidden
        /// filtering are left to FilterOutInvalidFilePaths.
        /// </summary>
        public IReadOnlyCollection<FilePath> GetAllValidFilePathsRecursively(FolderPath folderPath,
            bool shouldThrowLongPathException, CancellationToken cancellationToken)
        {
            var longFilePaths = _fileSystem.GetAllDescendantFilePaths(folderPath.Value)
                .ToList(); //Capturing all enumerated file paths enables us to ignore sharing and permission violation errors at this level.
            cancellationToken.ThrowIfCancellationRequested();
            return FilterOutInvalidFilePaths(longFilePaths, shouldThrowLongPathException, cancellationToken);
        }

        public IReadOnlyCollection<FilePath> GetAllValidFilePathsInDirectory(FolderPath folderPath, bool shouldThrowLongPathException,
            CancellationToken cancellationToken)
        {
            var filesInDirectoryList = _fileSystem.GetDirectoryFiles(folderPath.Value).ToList(); //Capturing all enumerated file paths enables us to ignore sharing and permission violation errors at this level.
            cancellationToken.ThrowIfCancellationRequested();
            return FilterOutInvalidFilePaths(filesInDirectoryList, shouldThrowLongPathException, cancellationToken);
        }

        private (IEnumerable<FilePath>, IEnumerable<FolderPath>) ExpandFolders(IEnumerable<IFileSystemPath> fileAndFolderPaths,
            CancellationToken cancellationToken)
        {
            // Hash sets collapse entries that compare equal, for example a folder and a file
            // inside it that were both selected.
            var expandedFiles = new HashSet<FilePath>();
            var emptyFolders = new HashSet<FolderPath>();
            var fileAndFolderPathStrings = fileAndFolderPaths.Select(p => p.Value);
            // The selected top-level paths are checked too, and here a long path always throws,
            // whatever flag the helpers receive, so one long selection aborts the whole expansion.
            var longFolderPaths = fileAndFolderPathStrings.Where(p => _fileSystemUtils.HasLongPath(p)).ToList();
            if (longFolderPaths.Any())
            {
                ThrowLongPathException(longFolderPaths);
            }
            foreach (var path in fileAndFolderPathStrings)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // File is tested before directory; a path that is neither is skipped silently.
                if (_fileSystem.FileExists(path))
                {
                    expandedFiles.Add(path.ToFilePath());
                }
                else if (_fileSystem.DirectoryExists(path))
                {
                    var folderPath = path.ToFolderPath();
                    // Passing true makes any long descendant path throw instead of being dropped.
                    var filesInFolderHierarchy = GetAllValidFilePathsRecursively(folderPath, true, cancellationToken);
                    expandedFiles.UnionWith(filesInFolderHierarchy);
                    var emptyFoldersInFolderHierarchy = GetAllValidFolderPathsRecursively(folderPath, true, cancellationToken);
                    emptyFolders.UnionWith(emptyFoldersInFolderHierarchy);
                    // The selected folder counts as empty only when it yields no visible files and
                    // no empty descendants. A folder holding just a hidden file qualifies, but one
                    // holding an empty subfolder reports only that subfolder.
                    if ((emptyFoldersInFolderHierarchy.Count == 0) && (filesInFolderHierarchy.Count == 0) && IsNotHidden(path))
                    {
                        emptyFolders.Add(path.ToFolderPath());
                    }
                }
            }

            return (expandedFiles, emptyFolders);
        }

        /// <summary>
        /// With the flag false, long paths are removed and the rest are kept. Each remaining path
        /// then costs one attribute read to exclude hidden entries.
        /// </summary>
        private IReadOnlyCollection<FilePath> FilterOutInvalidFilePaths(IReadOnlyCollection<string> filesInDirectoryList, bool shouldThrowLongPathException, CancellationToken cancellationToken)
        {
            var longFilePaths = filesInDirectoryList.Where(file =>
                _fileSystemUtils.HasLongPath(file)).ToList();
            if (longFilePaths.Any())
            {
                if (shouldThrowLongPathException)
                {
                    ThrowLongPathException(longFilePaths);
                }
                var fixedFilesInDirectoryList = new List<string>();
                // Except has set semantics, so duplicate path strings are also collapsed here.
                fixedFilesInDirectoryList.AddRange(filesInDirectoryList.Except(longFilePaths));
                filesInDirectoryList = fixedFilesInDirectoryList;
            }
            return filesInDirectoryList.WithCancellation(cancellationToken)
                                       .Where(IsNotHidden)
                                       .ToFilePaths();
        }

        /// <summary>
        /// A non-hidden subfolder makes its parent non-empty even when that subfolder is empty
        /// itself. This is why only the deepest empty level is reported.
        /// </summary>
        private bool IsEmptyNonHiddenDirectory(string directoryPath)
        {
            var attributes = _fileSystem.GetAttributes(directoryPath);
            if (attributes.HasFlag(FileAttributes.Hidden))
            {
                return false;
            }
            if (_fileSystem.GetDirectoryFiles(directoryPath).Any(IsNotHidden))
            {
                return false;
            }
            return !_fileSystem.GetSubDirectories(directoryPath).Any(IsNotHidden);
        }

        private bool IsNotHidden(string path)
        {
            return !IsHiddenFileAttribute(_fileSystem.GetAttributes(path));
        }
        private static bool IsHiddenFileAttribute(FileAttributes fa)
        {
            return fa.HasFlag(FileAttributes.Hidden);
        }

        /// <summary>
        /// Adds only an early cancellation check before the expansion starts.
        /// </summary>
        private (IEnumerable<FilePath>, IEnumerable<FolderPath>) ExpandFoldersWithEvents(
            IEnumerable<IFileSystemPath> fileAndFolderPaths, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return ExpandFolders(fileAndFolderPaths, cancellationToken);
        }

        /// <summary>
        /// One long path produces a message naming it; several produce a message with just their
        /// count.
        /// </summary>
        private static void ThrowLongPathException(IEnumerable<string> longFilePaths)
        {
            throw new PathTooLongException(longFilePaths.Count() == 1
                ? string.Format(CultureInfo.CurrentCulture,
                    Resources.UploadErrorMessageOfFilePathTooLongException, longFilePaths.First())
                : string.Format(CultureInfo.CurrentCulture,
                    Resources.UploadErrorMessageOfFilesOrFoldersPathTooLongException,
                    longFilePaths.Count()));
        }
    }
}
