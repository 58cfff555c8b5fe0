/*
 * Validates, expands and copies local files and folders into a mounted drive, and reports problems
 * through events rather than exceptions or return values. A caller first expands the source paths,
 * which filters file names and records whether any remaining file has a reference-supported
 * extension, then passes that result back into CopyFiles. CopyFiles checks the destination, then
 * the sources, and runs the copy inside a wrapper that turns I/O-type exceptions into
 * CopyErrorOccurred. The copy builds a data set for the drive that holds the destination, adds it,
 * and queues shell change notifications for each affected parent folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.DataIngestion;
using Melvitia.Core.Drive;
using Melvitia.Core.Filter;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class CopyService : ICopyService
    {
        private readonly IDriveDataSetAdderFactory driveDataSetAdderFactory;
        private readonly IDriveSelector driveSelector;
        private readonly IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory;
        private readonly IDataIngestionLocationValidator dataIngestionLocationValidator;
        private readonly IFolderExpander folderExpander;
        private readonly IFileNameFilter fileNameFilter;
        private readonly IShellNotifyQueue shellNotifyQueue;
        /// <summary>
        /// Built on first use from the gatherer's extension list. Lookups pass extensions
        /// lowercased and the set uses the default case-sensitive comparer, so only lowercase
        /// entries from the gatherer can ever match.
        /// </summary>
        private readonly Lazy<HashSet<string>> _supportedReferencesExtensions;

        public CopyService(IDriveDataSetAdderFactory driveDataSetAdderFactory,
                           IDriveSelector driveSelector,
                           IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory,
                           IDataIngestionLocationValidator dataIngestionLocationValidator,
                           IFolderExpander folderExpander,
                           IFileNameFilter fileNameFilter,
                           ILocalReferenceGatherer localReferenceGatherer,
                           IShellNotifyQueue shellNotifyQueue)
        {
            this.driveDataSetAdderFactory = driveDataSetAdderFactory ?? throw new ArgumentNullException(nameof(driveDataSetAdderFactory));
            this.driveSelector = driveSelector ?? throw new ArgumentNullException(nameof(driveSelector));
            this.relatedDataFolderLocatorFactory = relatedDataFolderLocatorFactory ?? throw new ArgumentNullException(nameof(relatedDataFolderLocatorFactory));
            this.dataIngestionLocationValidator = dataIngestionLocationValidator ?? throw new ArgumentNullException(nameof(dataIngestionLocationValidator));
            this.folderExpander = folderExpander ?? throw new ArgumentNullException(nameof(folderExpander));
            this.fileNameFilter = fileNameFilter ?? throw new ArgumentNullException(nameof(fileNameFilter));
            this.shellNotifyQueue = shellNotifyQueue ?? throw new ArgumentNullException(nameof(shellNotifyQueue));

            // The gatherer is captured by this closure rather than stored in a field, and it is
            // queried once, when the set is first needed.
            _supportedReferencesExtensions = new Lazy<HashSet<string>>(() =>
            {
                HashSet<string> supportedReferencesExtensions = new HashSet<string>();
                foreach (string extension in localReferenceGatherer.GetSupportedExtensions())
                {
                    supportedReferencesExtensions.Add(extension);
                }

                return supportedReferencesExtensions;
            });
        }

        public event Action<Exception>? CopyErrorOccurred;

        public event Action? UnsupportedFileTypeEncountered;

        public event Action? DifferentParentFolderEncountered;

        public event Action<ILocationValidationResult>? LocationErrorEncountered;

        public void CopyFiles(
            IEnumerable<IFileSystemPath> sourcePaths,
            FolderPath destinationPath,
            IExpandSourcePathsResult expandSourcePathsResult,
            bool deleteSourceAfterCopy)
        {
            // The cast requires the result to have come from
            // ExpandSourcePathsAndCheckAnyReferenceSupportedFiles; any other
            // IExpandSourcePathsResult implementation makes it throw InvalidCastException.
            var expandSourcePathsResultsConcrete = (ExpandSourcePathsResults)expandSourcePathsResult;
            // Short-circuit order matters: if the destination is invalid, source validation never
            // runs, so the unsupported-file warning is not raised for that attempt.
            if (!ValidateDestinationPath(destinationPath) || !ValidateSourcePaths(sourcePaths, expandSourcePathsResultsConcrete))
            {
                return;
            }

            // The boolean result is discarded because failures are already reported through
            // CopyErrorOccurred.
            _ = TryCopyOperationAndReportErrors(() => CopyFilesImpl(sourcePaths, destinationPath, expandSourcePathsResultsConcrete, deleteSourceAfterCopy));
        }

        private bool CopyFilesImpl(
            IEnumerable<IFileSystemPath> sourcePaths,
            FolderPath destinationPath,
            ExpandSourcePathsResults expandSourcePathsResultsConcrete,
            bool deleteSourceAfterCopy)
        {
            // The directory of the first source path becomes the root that source files are placed
            // relative to. An empty sequence cannot reach here because ValidateSourcePaths rejects
            // it first.
            FolderPath sourceRootFolder = PathMethods.GetDirectoryName(sourcePaths.First());
            _ = ExceptionUtils.GetNonNullOrThrow(sourceRootFolder);
            // The target drive is chosen by the destination folder, and both the data set adder
            // and the related-data folder locator are created for that drive.
            IMountedDrive drive = driveSelector.FindDriveByPath(destinationPath);
            _ = ExceptionUtils.GetNonNullOrThrow(drive);
            IDriveDataSetAdder dataSetAdder = driveDataSetAdderFactory.CreateDataSetAdder(drive);
            FolderRelativePath relatedDataFolder = relatedDataFolderLocatorFactory.CreateRelatedDataFolderLocator(drive).GetRelatedDataFolderRelativeToDriveRoot(sourcePaths, destinationPath);
            AddDataSet dataSet = dataSetAdder.CreateAddDataSet(
                expandSourcePathsResultsConcrete.ValidSourceFilePaths,
                sourceRootFolder,
                expandSourcePathsResultsConcrete.ExpandSourceFoldersResult.EmptyFolders,
                destinationPath,
                relatedDataFolder,
                Array.Empty<Dialogs.DataIngestion.LocalFileEdge>());

            // No progress reporter is passed and the token cannot be cancelled, so the copy runs
            // to completion or throws.
            dataSetAdder.AddToDrive(dataSet, null, CancellationToken.None, deleteSourceAfterCopy);

            NotifyShellOfCreatedItems(dataSet);

            // Always true on normal return; the wrapper's default(false) is the only other
            // outcome.
            return true;
        }

        /// <summary>
        /// Collects the parent folder of every copied file's destination and of every created
        /// folder. Null parents (for root paths) are dropped and duplicates merged ignoring case,
        /// so each folder is queued once. Example: files D:\x\a.txt and D:\X\b.txt plus new folder
        /// D:\x\sub all yield D:\x, giving one ChildrenChanged.
        /// </summary>
        private void NotifyShellOfCreatedItems(AddDataSet addDataSet)
        {
            foreach (string directoryPath in
                addDataSet.FilesToCopy.Select(f => Path.GetDirectoryName(f.DestinationPath.Value))
                .Concat(addDataSet.FoldersToCreatePaths.Select(f => Path.GetDirectoryName(f.Value)))
                .Where(dir => dir != null)
                .Distinct(StringComparer.OrdinalIgnoreCase))
            {
                shellNotifyQueue.Enqueue(new IShellNotifyAction.ChildrenChanged(directoryPath));
            }
        }

        private bool ValidateSourcePaths(IEnumerable<IFileSystemPath> sourcePaths, ExpandSourcePathsResults expandSourcePathsResults)
        {
            sourcePaths.IsNotNull();
            // An empty selection is rejected silently: no event is raised, so the user sees no
            // message.
            if (!sourcePaths.Any())
            {
                return false;
            }

            // The count differs when the name filter removed files. Example: 5 expanded files with
            // 2 filtered gives 3 vs 5, so the warning fires, yet this still returns true and the
            // remaining 3 are copied.
            if (expandSourcePathsResults.ValidSourceFilePaths.Count() != expandSourcePathsResults.ExpandSourceFoldersResult.Files.Count())
            {
                UnsupportedFileTypeEncountered?.Invoke();
            }

            return true;
        }

        /// <summary>
        /// Pass notifyOnError false to test a destination without showing the user the validator's
        /// error.
        /// </summary>
        public bool ValidateDestinationPath(FolderPath destinationPath, bool notifyOnError = true)
        {
            destinationPath.IsNotNull();
            LocationValidationResult validationResult = dataIngestionLocationValidator.ValidateDestinationWithMessage(destinationPath);
            if (notifyOnError && !validationResult.IsValidLocation)
            {
                LocationErrorEncountered?.Invoke(validationResult);
            }

            return validationResult.IsValidLocation;
        }

        private bool ContainsReferenceSupportedFiles(IEnumerable<FilePath> files)
        {
            // Path.GetExtension includes the leading dot, for example ".txt", so the gatherer's
            // entries must carry the dot too.
            return files.Select(f => Path.GetExtension(f.Value)).Any(IsSupportedExtension);
        }

        private bool IsSupportedExtension(string extension)
        {
            // Files without an extension give an empty string and never count as supported.
            return !string.IsNullOrEmpty(extension) && _supportedReferencesExtensions.Value.Contains(extension.ToLowerInvariant());
        }

        public IExpandSourcePathsResult ExpandSourcePathsAndCheckAnyReferenceSupportedFiles(IEnumerable<IFileSystemPath> sourcePaths)
        {
            // If expansion throws a caught exception, this returns null after raising
            // CopyErrorOccurred.
            return TryCopyOperationAndReportErrors(() => ExpandSourcePathsAndCheckAnyReferenceSupportedFilesImpl(sourcePaths));
        }

        private IExpandSourcePathsResult ExpandSourcePathsAndCheckAnyReferenceSupportedFilesImpl(IEnumerable<IFileSystemPath> sourcePaths)
        {
            IExpandSourceFoldersResult expandResult = folderExpander.ExpandSourceFolders(sourcePaths, CancellationToken.None);
            // Where is deferred, so the name filter runs again each time ValidSourceFilePaths is
            // enumerated, including in the count check and when the data set is built.
            IEnumerable<FilePath> validSourceFilePaths = expandResult.Files.Where(file => !FileNameFilterUtilities.ShouldFilter(fileNameFilter, file));
            // This check runs once here, and its answer is frozen into the result.
            bool containsAnyReferenceSupportedFiles = ContainsReferenceSupportedFiles(validSourceFilePaths);
            return new ExpandSourcePathsResults(expandResult, validSourceFilePaths, containsAnyReferenceSupportedFiles);
        }

        /// <summary>
        /// Executes the <paramref name="func"/> operation to copy files and catches exceptions related on structured copy operation failure.
        /// </summary>
        /// <param name="func">The actual copy operation.</param>
        /// <typeparam name="T">Returns different results based on the copy operation.</typeparam>
        /// <returns>The result from the <paramref name="func"/> operation. If exception is caught and handled, default(T) is returned.</returns>
        private T TryCopyOperationAndReportErrors<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception e) when (
                e is FileNotFoundException
                or PathTooLongException
                or UnauthorizedAccessException
                or DirectoryNotFoundException
                or NotSupportedException
                or IOException
                or LocalReferenceGatheringException)
            {
                CopyErrorOccurred?.Invoke(e);
                return default;
            }
        }

        public bool SourcePathsHaveSameParentFolder(IEnumerable<IFileSystemPath> sourcePaths)
        {
            return dataIngestionLocationValidator.HasSameParent(sourcePaths);
        }

        /// <summary>
        /// Unlike SourcePathsHaveSameParentFolder, this variant also raises
        /// DifferentParentFolderEncountered when the check fails, so the user interface shows a
        /// message.
        /// </summary>
        public bool ValidateSourcePathsHaveSameParentFolder(IEnumerable<IFileSystemPath> sourcePaths)
        {
            if (!SourcePathsHaveSameParentFolder(sourcePaths))
            {
                DifferentParentFolderEncountered?.Invoke();
                return false;
            }

            return true;
        }
    }
}
