/*
 * Maps source file or folder paths under one source root to fully qualified destination paths. A
 * Directory helper makes each path relative to the source root, using a single mapping from "*" to
 * the related-data folder. Relative paths reported as containing a folder are placed under the
 * target root, and the rest under the target folder. The public methods either pair each source
 * with its destination in a dictionary or return the destinations alone as lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Directory = Autodesk.Common.IO.Directory;
namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Provides services for computing the destination path (folder or file) given a source path (folder or file)
    /// The destination path is fully qualified.
    /// </summary>
    internal sealed class SourcePathToDestinationPathComputer
        : ISourcePathToDestinationPathComputer
    {
        internal SourcePathToDestinationPathComputer(
            FolderPath sourceRootFolderPath,
            FolderPath targetFolderPath,
            FolderPath targetRootPath,
            FolderRelativePath targetRelatedDataFolderRelativeToRoot)
        {
            // All four paths are required; Check fails on any null.
            Check.IsNotNull(sourceRootFolderPath, nameof(sourceRootFolderPath));
            Check.IsNotNull(targetFolderPath, nameof(targetFolderPath));
            Check.IsNotNull(targetRootPath, nameof(targetRootPath));
            Check.IsNotNull(targetRelatedDataFolderRelativeToRoot, nameof(targetRelatedDataFolderRelativeToRoot));

            _sourceRootFolderPath = sourceRootFolderPath;
            _targetFolderPath = targetFolderPath;
            _targetRootPath = targetRootPath;
            // The single wildcard entry maps to the related-data folder, given as a string
            // relative to the target root.
            Mapping<string, string> relatedDataMapping = new("*", (string)targetRelatedDataFolderRelativeToRoot);
            _mappingRelatedData = new Mapping<string, string>[] { relatedDataMapping };
        }

        /// <summary>
        /// Creates a dictionary of destination paths given a collection of source paths
        /// </summary>
        public IReadOnlyDictionary<FilePath, FilePath> ComputeDestinationFilePathMap(IEnumerable<FilePath> sourceFilePaths)
            => ComputeDestinationPathMap(sourceFilePaths, pathString => pathString.ToFilePath());

        /// <summary>
        /// Creates a dictionary of destination paths given a collection of source paths
        /// </summary>
        public IReadOnlyDictionary<FolderPath, FolderPath> ComputeDestinationFolderPathMap(IEnumerable<FolderPath> sourceFolderPaths)
            => ComputeDestinationPathMap(sourceFolderPaths, pathString => pathString.ToFolderPath());

        /// <summary>
        /// ToList forces the lazy computation, so the returned collection is fixed.
        /// </summary>
        public IReadOnlyCollection<FilePath> ComputeDestinationFilePaths(IEnumerable<FilePath> sourceFilePaths)
            => ComputeDestinationPaths(sourceFilePaths).ToFilePaths().ToList();

        public IReadOnlyCollection<FolderPath> ComputeDestinationFolderPaths(IEnumerable<FolderPath> sourceFolderPaths)
            => ComputeDestinationPaths(sourceFolderPaths).ToFolderPaths().ToList();

        private IReadOnlyDictionary<T, T> ComputeDestinationPathMap<T>(IEnumerable<T> sourcePaths, Func<string, T> pathCreator)
        where T : FileSystemPath
        {
            IEnumerable<string> destinationPaths = ComputeDestinationPaths(sourcePaths);
            // Zip walks sourcePaths and the lazy destination sequence together, so sourcePaths is
            // enumerated twice and must yield the same order both times; ToDictionary throws on a
            // duplicate source path.
            return sourcePaths
                .Zip(destinationPaths, (s, d) => (sourcePath: s, destinationPath: d))
                .ToDictionary((sd) => sd.sourcePath, (sd) => pathCreator(sd.destinationPath));
        }

        private IEnumerable<string> ComputeDestinationPaths<T>(IEnumerable<T> sourcePaths)
            where T : FileSystemPath
        {
            // Iterator method: nothing is computed until the caller enumerates, and each new
            // enumeration computes everything again.
            foreach (T sourceFilePath in sourcePaths)
            {
                yield return ComputeDestinationPath(sourceFilePath);
            }
        }
        private string ComputeDestinationPath<T>(T sourceFilePath)
            where T : FileSystemPath
        {
            string relativePath = Directory.TryGetRelativePathFromFullPath((string)_sourceRootFolderPath, (string)(FileSystemPath)sourceFilePath, _mappingRelatedData, _pathRelativeTo, out bool relativePathContainsFolder, _maxPathLength);
            // Example: a relative result "sub\a.txt" with the folder flag set becomes
            // targetRoot\sub\a.txt, while "a.txt" without the flag becomes targetFolder\a.txt.
            string parentPath = (string)(relativePathContainsFolder
                ? _targetRootPath
                : _targetFolderPath);
            // Path.Combine returns relativePath alone when it is rooted, dropping parentPath.
            return System.IO.Path.Combine(parentPath, relativePath);
        }

        private readonly FolderPath _sourceRootFolderPath;
        private readonly FolderPath _targetFolderPath;
        private readonly FolderPath _targetRootPath;
        private readonly Mapping<string, string>[] _mappingRelatedData;
        private readonly RelativePath _pathRelativeTo = new("");
        private const int _maxPathLength = int.MaxValue;
    }
}
