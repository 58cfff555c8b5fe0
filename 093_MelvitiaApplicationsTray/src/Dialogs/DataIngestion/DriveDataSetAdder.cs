/*
 * Turns expanded source files into a plan of copies and folder creations under a mounted drive,
 * then carries that plan out. CreateAddDataSet maps each source file to its destination, attaches
 * the references that must be rewritten to point at the copied children, maps the empty folders,
 * and rejects the plan with PathTooLongException before anything is written. AddToDrive pauses the
 * drive, copies every file (rewriting references in a temporary copy so the source is not
 * changed), creates the empty folders and reports progress in bytes. Files whose references could
 * not be updated are still copied but are returned as failures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using FileInfo = System.IO.FileInfo;
using Path = System.IO.Path;
using PathTooLongException = System.IO.PathTooLongException;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DriveDataSetAdder : IDriveDataSetAdder
    {
        private readonly IDriveDataSetAdderConfiguration _configuration;
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;
        private readonly ILocalReferenceUpdater _localReferenceUpdater;
        private readonly ISourcePathToDestinationPathComputerFactory _sourcePathToDestinationPathComputerFactory;

        public DriveDataSetAdder(IMountedDrive drive, ISourcePathToDestinationPathComputerFactory sourcePathToDestinationPathComputerFactory,
            IFileSystem fileSystem, IFileSystemUtils fileSystemUtils, ILocalReferenceUpdater localReferenceUpdater,
            IDriveDataSetAdderConfiguration configuration)
        {
            _sourcePathToDestinationPathComputerFactory = sourcePathToDestinationPathComputerFactory;
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
            _localReferenceUpdater = localReferenceUpdater;
            _configuration = configuration;
            MountedDrive = drive;
        }

        public IMountedDrive MountedDrive { get; }

        public AddDataSet CreateAddDataSet(IEnumerable<FilePath> sourceFiles, FolderPath sourceRootFolderPath, IEnumerable<FolderPath> sourceEmptyFolders, FolderPath targetFolderPath, FolderRelativePath relatedDataPath, IEnumerable<LocalFileEdge> references)
        {
            var mountLocation = MountedDrive.GetWorkspaceLocation();

            // One computer serves both files and empty folders, so both are placed by the same
            // mapping.
            var sourcePathToDestinationPathComputer = _sourcePathToDestinationPathComputerFactory.Create(sourceRootFolderPath, targetFolderPath, mountLocation, relatedDataPath);
            var fileSourceToDestinations = sourcePathToDestinationPathComputer.ComputeDestinationFilePathMap(sourceFiles);
            var filesToCopy = CreateAddSetFilesToCopy(references, fileSourceToDestinations);
            var addDataSet = new AddDataSet(sourcePathToDestinationPathComputer.ComputeDestinationFolderPaths(sourceEmptyFolders), filesToCopy);
            // Checking here, before AddToDrive, makes an over-long destination fail the whole data
            // set before any file is copied.
            ThrowIfDataSetContainsLongPaths(addDataSet);

            return addDataSet;
        }

        /// <summary>
        /// Builds one entry per source/destination pair. AddRange enumerates at once, so a
        /// reference whose child has no destination throws here, inside CreateAddDataSet, rather
        /// than later when the entries are read.
        /// </summary>
        private static IEnumerable<AddDataSetFileToCopy> CreateAddSetFilesToCopy(
            IEnumerable<LocalFileEdge> references,
            IReadOnlyDictionary<FilePath, FilePath> fileSourceToDestinations)
        {
            var filesToCopy = new List<AddDataSetFileToCopy>();
            filesToCopy.AddRange(fileSourceToDestinations.Select(sourceAndDestination =>
            {
                var source = sourceAndDestination.Key;
                var destination = sourceAndDestination.Value;
                var foundReferences = CreateLocalReferenceFor(references, fileSourceToDestinations, source);
                return new AddDataSetFileToCopy(source, destination, foundReferences);
            }));
            return filesToCopy;
        }

        private void ThrowIfDataSetContainsLongPaths(AddDataSet dataSet)
        {
            // File destinations and folder paths are checked together; only the first path over
            // the extended-path limit is named in the message.
            var pathExceedingMaxPath = dataSet.FilesToCopy.Select(fileToCopy => fileToCopy.DestinationPath)
                .Concat<FileSystemPath>(dataSet.FoldersToCreatePaths)
                .FirstOrDefault(f => _fileSystemUtils.ExceedsMaxExtendedPathLength(f.Value));

            if (pathExceedingMaxPath != null)
            {
                throw new PathTooLongException(string.Format(CultureInfo.CurrentCulture, Resources.UploadErrorMessageOfFilePathExceedsMaximumLength, pathExceedingMaxPath));
            }
        }

        /// <summary>
        /// Keeps only the edges whose parent is this source and that are flagged as needing fixing,
        /// and points each at its child's destination. Example: if A references B and B maps to
        /// T\B, A gets a LocalReference to T\B carrying the edge's reference id. A child missing
        /// from the map throws ArgumentOutOfRangeException.
        /// </summary>
        private static IEnumerable<LocalReference> CreateLocalReferenceFor(IEnumerable<LocalFileEdge> references, IReadOnlyDictionary<FilePath, FilePath> fileSourceToDestinations, FilePath source)
        {
            var localReferences = references.Where(reference => reference.ReferenceNeedsFixing && reference.Parent.Equals(source));
            var relativeReferences = new List<LocalReference>();
            relativeReferences.AddRange(localReferences.Select(reference =>
            {
                if (fileSourceToDestinations.TryGetValue(reference.Child, out var destination))
                {
                    return new LocalReference(destination, reference.ReferenceId);
                }

                throw new ArgumentOutOfRangeException("Child", "Failed to find destination for referenced path: " + reference.Child.Value);
            }));

            return relativeReferences;
        }

        public AddToDriveResults AddToDrive(AddDataSet dataSet, IProgress<DriveDataSetProgress> progress, CancellationToken ct, bool deleteSourceAfterCopy)
        {
            ct.ThrowIfCancellationRequested();

            // The drive stays paused for all copying and folder creation; the using block ends the
            // pause even when cancellation or a copy error throws.
            using (MountedDrive.PauseDrive())
            {
                var filesToCopy = dataSet.FilesToCopy;
                var copyFailures = CopyFiles(filesToCopy, progress, deleteSourceAfterCopy, ct);
                // Empty folders are created after the files; folders that hold files were already
                // made while copying.
                CreateFolders(dataSet.FoldersToCreatePaths, ct);
                // The results carry the failures together with every planned file, not only the
                // ones copied cleanly.
                return new AddToDriveResults(copyFailures, filesToCopy);
            }
        }

        private IEnumerable<FilePath> CopyFiles(IEnumerable<AddDataSetFileToCopy> filesToCopy, IProgress<DriveDataSetProgress> progress, bool deleteSourceAfterCopy, CancellationToken ct)
        {
            var copyFailures = new List<FilePath>();
            // Without a progress sink no file sizes are read at all.
            var progressReporter = progress != null
                ? new ProgressReporter(progress, filesToCopy.Select(fileToCopy => fileToCopy.SourcePath), _fileSystem)
                : null;

            foreach (var fileToCopy in filesToCopy)
            {
                // Cancellation is checked before each file, so files already copied stay at the
                // destination when it throws.
                ct.ThrowIfCancellationRequested();
                var destinationDirectoryPath = PathMethods.GetDirectoryName(fileToCopy.DestinationPath);
                ExceptionUtils.GetNonNullOrThrow(destinationDirectoryPath, nameof(destinationDirectoryPath), nameof(CopyFiles));
                // The destination folder is created per file, in extended path form, before
                // copying into it.
                CreateExtendedDirectory(destinationDirectoryPath);

                if (fileToCopy.ReferencesToFix.Any())
                {
                    // A false result means the references were not all updated; the file has still
                    // been copied, and its source is recorded as a failure.
                    if (!FixReferencesAndCopyFile(fileToCopy))
                    {
                        copyFailures.Add(fileToCopy.SourcePath);
                    }
                }
                else
                {
                    CopyFileToExtendedDestination(fileToCopy.SourcePath, fileToCopy.DestinationPath);
                }

                if (deleteSourceAfterCopy)
                {
                    // Deletion runs whatever the reference result was; DataIngestionModel passes
                    // false, so its sources are kept.
                    _fileSystem.FileSafeDelete(fileToCopy.SourcePath.Value, false);
                }

                // Progress is reported after each file, failures included, so the reported bytes
                // reach the total when the loop finishes.
                progressReporter?.ReportProgress(fileToCopy.SourcePath);
            }

            return copyFailures;
        }

        private bool FixReferencesAndCopyFile(AddDataSetFileToCopy fileToCopy)
        {
            // Rewriting references in a copy inside a temporary directory leaves the source file
            // unchanged; the using block disposes the directory after the final copy.
            using (var tempDirectory = CreateTempDirectory())
            {
                var sourceFileInfo = new FileInfo(fileToCopy.SourcePath);
                // The temporary copy keeps the source file name.
                var tempFilePath = new FilePath(Path.Combine(tempDirectory.FullName, sourceFileInfo.Name));
                _fileSystem.CopyFile(fileToCopy.SourcePath, tempFilePath, true);
                var referencesUpdated = _localReferenceUpdater.UpdateReferences(tempFilePath, fileToCopy.DestinationPath, fileToCopy.ReferencesToFix, (FilePath)null);
                CopyFileToExtendedDestination(tempFilePath, fileToCopy.DestinationPath);
                return referencesUpdated;
            }
        }

        private TempDirectory CreateTempDirectory()
        {
            var temporaryWorkingDirectory = _configuration.TemporaryWorkingDirectory;
            return new TempDirectory(null, null, true, temporaryWorkingDirectory);
        }

        private void CreateFolders(IEnumerable<FolderPath> paths, CancellationToken ct)
        {
            foreach (var path in paths)
            {
                ct.ThrowIfCancellationRequested();
                CreateExtendedDirectory(path);
            }
        }

        private void CopyFileToExtendedDestination(FilePath sourcePath, FilePath destinationPath)
        {
            // Only the destination goes through GetExtendedPath; the source path is passed as it
            // is.
            _fileSystem.CopyFile(sourcePath, destinationPath.GetExtendedPath(), true);
        }

        private void CreateExtendedDirectory(FolderPath folderPath)
        {
            _fileSystem.CreateDirectory(folderPath.GetExtendedPath());
        }

        /// <summary>
        /// Reports progress in bytes rather than file count. All sizes are read once at
        /// construction, and ToDictionary throws if the same source path appears twice. Example:
        /// files of 10 and 30 bytes give reports 0/40, 10/40 and 40/40.
        /// </summary>
        private sealed class ProgressReporter
        {
            private readonly IFileSystem _fileSystem;
            private readonly IProgress<DriveDataSetProgress> _progress;
            private readonly long _totalSize;
            private readonly Dictionary<FilePath, long> _filePathToSize;
            private long _completedFileSize;

            public ProgressReporter(IProgress<DriveDataSetProgress> progress, IEnumerable<FilePath> filePaths, IFileSystem fileSystem)
            {
                _fileSystem = fileSystem;
                _progress = progress;
                _filePathToSize = filePaths.ToDictionary(fp => fp, fp => _fileSystem.GetFileSize(fp));
                _totalSize = _filePathToSize.Values.Sum();
                // An initial report of zero completed bytes goes out before any copy.
                ReportProgress();
            }

            public void ReportProgress(FilePath path)
            {
                // A path not given to the constructor throws KeyNotFoundException.
                var fileSize = _filePathToSize[path];
                _completedFileSize += fileSize;
                ReportProgress();
            }

            private void ReportProgress()
            {
                var progress = new DriveDataSetProgress(_completedFileSize, _totalSize);
                _progress.Report(progress);
            }
        }
    }
}
