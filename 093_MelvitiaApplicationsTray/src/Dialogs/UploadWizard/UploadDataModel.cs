/*
 * Holds the state behind an upload wizard: a chosen set of files and folders is expanded into
 * files, their references are resolved into a file graph, and the included part of that graph is
 * copied into a drive. The calls depend on order. SetInitialDataSet records the root folder and
 * the folder expansion. Expand builds the reference graph that ReplaceReference and AddToDrive
 * need, and SetCloudDestination picks the drive and derives the destination-relative paths. Each
 * step raises change events so listeners can refresh. The expanded data set holds mutable
 * candidates, and their IsIncluded flags decide which graph vertices and edges AddToDrive passes
 * on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.Drive;
using Melvitia.Core.Filter;
using Melvitia.VirtualFileSystem.Contracts;
using Directory = Autodesk.Common.IO.Directory;
using File = Autodesk.Common.IO.File;
using IFilePath = Autodesk.Common.IO.IFilePath;
using FilePath = Autodesk.Common.IO.FilePath;
using IFileSystemPath = Autodesk.Common.IO.IFileSystemPath;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class UploadDataModel : IUploadDataModel
    {
        private readonly IDriveDataSetAdderFactory driveDataSetAdderFactory;
        private readonly IDataSetGatherer dataSetGatherer;
        private readonly IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory;
        private readonly IFileSystemItemFactory fileSystemItemFactory;
        private readonly IDriveSelector driveSelector;
        private readonly IFileNameFilter fileNameFilter;

        /// <summary>
        /// Set by SetInitialDataSet; while it is null, Expand and ReplaceReference throw.
        /// </summary>
        private IExpandSourceFoldersResult _expandSourceFoldersResult;
        /// <summary>
        /// Null until Expand runs, and reset to null by SetInitialDataSet, so CanAddToDrive stays
        /// false until the references are expanded again.
        /// </summary>
        private IExpandFileReferencesResult _expandFileReferencesResult;
        private FolderPath _sourceRootFolder;
        /// <summary>
        /// Cached by CalculateFolderRelativeDestinationPaths;
        /// GetRelatedDataFolderRelativeDestinationWithDriveHeader returns null while it is unset.
        /// </summary>
        private FolderPath _workspaceLocation;
        /// <summary>
        /// Assigned only when SetCloudDestination is called with a valid destination.
        /// </summary>
        private IMountedDrive _drive;
        /// <summary>
        /// Empty until Expand fills it from the reference graph; SetFileIncluded and the inclusion
        /// counts work on these candidates.
        /// </summary>
        private IEnumerable<IUploadItemCandidate> _expandedDataSet;

        public UploadDataModel(
            IDataSetGatherer dataSetGatherer,
            IDriveDataSetAdderFactory driveDataSetAdderFactory,
            IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory,
            IDriveSelector driveSelector,
            IFileSystemItemFactory fileSystemItemFactory,
            IFileNameFilter fileNameFilter)
        {
            this.dataSetGatherer = dataSetGatherer;
            this.driveDataSetAdderFactory = driveDataSetAdderFactory;
            this.relatedDataFolderLocatorFactory = relatedDataFolderLocatorFactory;
            this.driveSelector = driveSelector;
            this.fileSystemItemFactory = fileSystemItemFactory;
            this.fileNameFilter = fileNameFilter;
        }

        public event Action CloudDestinationFolderPathChanged;
        public event Action InventorProjectFileChanged;
        public event Action<bool> InventorProjectFileRequiredChanged;
        public event Action ExpandedDataSetChanged;
        public event Action IncludedDataSetChanged;
        public event Action InitialDataSetChanged;
        public event Action CanAddToDriveChanged;

        public IReadOnlyList<IUploadItemCandidate> InitialDataSet { get; private set; }

        /// <summary>
        /// Re-enumerated from InitialDataSet on every access, so SetInitialDataSet must have run
        /// first.
        /// </summary>
        private IEnumerable<IFileSystemPath> InitialDataSetFileSystemPaths =>
            InitialDataSet.Select((IUploadItemCandidate file) => file.FileSystemItem).AsFileSystemPaths();

        public void SetInitialDataSet(IEnumerable<IFileSystemItem> fileSystemItems)
        {
            var fileSystemPaths = fileSystemItems.AsFileSystemPaths();
            _sourceRootFolder = dataSetGatherer.GetRootFolder(fileSystemPaths);
            _expandSourceFoldersResult = dataSetGatherer.ExpandSourceFolders(fileSystemPaths, CancellationToken.None);

            // ReSharper disable once PossibleMultipleEnumeration
            var expandedFiles = FileSystemItemUtilities.CreateFileItems(fileSystemItemFactory, _expandSourceFoldersResult.Files);

            var initialDataSetBuildingList = new List<IUploadItemCandidate>();

            // Each expanded item starts with no referencing parents and no reference status.
            // Folders are marked supported without consulting the filter, and the short-circuit
            // keeps folders out of IsSupportedFileType, which accepts files only.
            initialDataSetBuildingList.AddRange(
                expandedFiles.Select(initialItem =>
                new UploadItemCandidate(initialItem, Array.Empty<FilePath>(), ReferenceStatus.None,
                    initialItem.IsFolder() || IsSupportedFileType(initialItem))));

            InitialDataSet = new TheReadOnlyCollection<IUploadItemCandidate>(initialDataSetBuildingList);

            // Discarding the previous expansion and reference result means a new selection cannot
            // be uploaded with a stale graph; Expand has to run again.
            _expandedDataSet = Array.Empty<IUploadItemCandidate>();
            _expandFileReferencesResult = null;

            InitialDataSetChanged?.Invoke();

            // This has no effect until a valid cloud destination has selected a drive; once one
            // has, the related-data destination follows the new selection.
            CalculateFolderRelativeDestinationPaths();
            CanAddToDriveChanged?.Invoke();
        }

        public IEnumerable<IReadOnlyUploadItemCandidate> ExpandedDataSet => _expandedDataSet;

        public IEnumerable<IReadOnlyUploadItemCandidate> MissingExpandedDataSet =>
            _expandedDataSet.Where(x => x.ReferenceStatus == ReferenceStatus.IsFileMissing);

        private void SetExpandedDataSet(IEnumerable<IUploadItemCandidate> expandedDataSet)
        {
            _expandedDataSet = expandedDataSet;
            ExpandedDataSetChanged?.Invoke();
        }

        public FolderPath SourceRootFolder => _sourceRootFolder;

        /// <summary>
        /// Groups the candidate files by file name, ignoring case, so each name maps to every path
        /// that carries it. For example, "part.dat" in two subfolders gives one key with two paths.
        /// The flag picks a recursive scan or a scan of the single folder.
        /// </summary>
        public Dictionary<string, IEnumerable<FilePath>> GetAutoResolveFilesMap(FolderPath folderPath, bool includeSubFolders,
            CancellationToken cancellationToken)
        {
            return (includeSubFolders
                    ? dataSetGatherer.GetAllValidFilePathsRecursively(folderPath, false, cancellationToken)
                    : dataSetGatherer.GetAllValidFilePathsInDirectory(folderPath, false, cancellationToken))
                .GroupBy(file => file.GetFileName().Value, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.ToList() as IEnumerable<FilePath>, StringComparer.OrdinalIgnoreCase);
        }

        public void Expand(FilePath inventorProjectFilePath, CancellationToken cancellationToken)
        {
            ExceptionUtils.GetNonNullOrThrow(_expandSourceFoldersResult, nameof(_expandSourceFoldersResult), nameof(Expand));
            ExceptionUtils.GetNonNullOrThrow(_sourceRootFolder, nameof(_sourceRootFolder), nameof(Expand));

            _expandFileReferencesResult = dataSetGatherer.ExpandFileReferences(_sourceRootFolder, _expandSourceFoldersResult.Files,
                cancellationToken, inventorProjectFilePath);

            // When the gatherer reports that a project file is needed, listeners are told, and any
            // project file it located becomes InventorProjectFilePath.
            if (_expandFileReferencesResult.IsInventorProjectFileRequired)
            {
                InvokeInventorProjectFileRequiredChangedEvent(true, _expandFileReferencesResult.InventorProjectFile);
            }

            // Candidates are rebuilt from the new graph, so inclusion choices made after an
            // earlier Expand are not carried over, unlike in ReplaceReference.
            var updatedExpandedDataSet = GetUpdatedExpandedDataSet(_expandFileReferencesResult.FilesGraph);
            SetExpandedDataSet(updatedExpandedDataSet);
            CanAddToDriveChanged?.Invoke();
        }

        public bool HasMissingReferences()
        {
            return MissingExpandedDataSet.Any();
        }

        /// <summary>
        /// A candidate counts as excluded only when it is a present file of a supported type that
        /// has been unchecked. Missing files and unsupported types are reported elsewhere or not at
        /// all.
        /// </summary>
        private static bool IsFileExcluded(IReadOnlyUploadItemCandidate item)
        {
            return item.ReferenceStatus != ReferenceStatus.IsFileMissing && item?.FileSystemItem is { IsFile: true } && item.IsIncluded == false && item.IsSupportedFileType;
        }

        /// <summary>
        /// Before Expand the expanded set is empty, so every file of the initial set counts. After
        /// it, only included files count. For example, 7 expanded files with 2 unchecked give 5.
        /// </summary>
        public int NumOfIncludedFiles =>
            ExpandedDataSet.Any() ? ExpandedDataSet.Count(x => x.FileSystemItem.IsFile && x.IsIncluded) : InitialDataSet.Count(x => x.FileSystemItem.IsFile);

        public bool HasExcludedFiles => ExpandedDataSet.Any(IsFileExcluded);
        public int NumOfExcludedFiles => ExpandedDataSet.Count(IsFileExcluded);

        public int NumOfMissingFiles => ExpandedDataSet.Count(x => x.ReferenceStatus == ReferenceStatus.IsFileMissing);

        public bool HasRelatedData { get; set; }

        public FilePath InventorProjectFilePath { get; private set; }

        private void SetInventorProjectFilePath(FilePath file)
        {
            // Setting the same path again raises no event.
            if (Equals(file, InventorProjectFilePath))
            {
                return;
            }

            InventorProjectFilePath = file;
            InventorProjectFileChanged?.Invoke();
        }

        public FolderPath CloudDestinationFolderPath { get; private set; }
        public FolderRelativePath FolderRelativeDestination { get; private set; }
        public FolderRelativePath RelatedDataFolderRelativeDestination { get; private set; }

        /// <summary>
        /// Each input comes from a different step: the root from SetInitialDataSet, the destination
        /// from SetCloudDestination, the reference result from Expand, and the related-data
        /// destination from CalculateFolderRelativeDestinationPaths.
        /// </summary>
        public bool CanAddToDrive =>
            SourceRootFolder != null && CloudDestinationFolderPath != null
                                     && _expandFileReferencesResult != null && RelatedDataFolderRelativeDestination != null;

        public AddToDriveResults AddToDrive(IProgress<DriveDataSetProgress> progress, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            ExceptionUtils.GetNonNullOrThrow(SourceRootFolder, nameof(SourceRootFolder), nameof(AddToDrive));
            ExceptionUtils.GetNonNullOrThrow(CloudDestinationFolderPath, nameof(CloudDestinationFolderPath),
                nameof(AddToDrive));
            ExceptionUtils.GetNonNullOrThrow(_expandFileReferencesResult, nameof(_expandFileReferencesResult),
                nameof(AddToDrive));

            // Each graph vertex is matched to its candidate by path, and First throws when none
            // matches, so the expanded set must come from this same graph. The query is deferred
            // until CreateAddDataSet enumerates it.
            var filesToAdd = _expandFileReferencesResult.FilesGraph.GetVertices().Where(v =>
                ExpandedDataSet.First(x => x.GetPath().Equals(v)).IsIncluded);

            // Falls back to an empty set when no folder expansion is recorded.
            var emptyFolders = _expandSourceFoldersResult?.EmptyFolders ?? Array.Empty<FolderPath>();

            var fileCopyingStrategy = driveDataSetAdderFactory.CreateDataSetAdder(CloudDestinationFolderPath);

            // Keeps only reference edges whose child file is included, so references to unchecked
            // files are left out of the request.
            var requestedModelReferences = _expandFileReferencesResult.FilesGraph.GetEdges().Where(e =>
                ExpandedDataSet.First(x => x.GetPath().Equals(e.Child)).IsIncluded);

            ExceptionUtils.GetNonNullOrThrow(RelatedDataFolderRelativeDestination, nameof(RelatedDataFolderRelativeDestination), nameof(AddToDrive));
            var addDataSet = fileCopyingStrategy.CreateAddDataSet(filesToAdd, SourceRootFolder, emptyFolders, CloudDestinationFolderPath,
                RelatedDataFolderRelativeDestination, requestedModelReferences);

            return fileCopyingStrategy.AddToDrive(addDataSet, progress, ct, false);
        }

        public bool IsInInitialDataSet(IFileSystemItem path)
        {
            // Compares full path text, ignoring case.
            return InitialDataSetFileSystemPaths.Any(item => item.Value.Equals(path.Path.Value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Builds the candidate list in two parts. The initial items come first, then every graph
        /// vertex that is not an initial path. Each candidate gets its status from the graph and
        /// its distinct referencing parents from the edges.
        /// </summary>
        private IEnumerable<IUploadItemCandidate> GetUpdatedExpandedDataSet(ILocalFileGraph fileGraph)
        {
            var edges = fileGraph.GetEdges();
            // Maps each child file to the parents that reference it; a file with no incoming edge
            // yields an empty sequence.
            var referencingParentsLookup = edges.ToLookup(edge => edge.Child, edge => edge.Parent);

            var initialItems = InitialDataSet
                .Select(item => item.FileSystemItem)
                .Select(CreateNewItem);

            var allVertices = fileGraph.GetVertices();

            var nonInitialVertices = allVertices.Where(v => !InitialDataSetFileSystemPaths.Contains(v));

            var newExpandedItems = nonInitialVertices.Select(CreateNewExpandedItem);

            var expandedDataSetBuildingList = new List<IUploadItemCandidate>();
            // The deferred queries are materialized once here. Enumerating them again would create
            // new candidate objects, and the IsIncluded changes made on the old ones would be
            // lost.
            expandedDataSetBuildingList.AddRange(initialItems.Concat(newExpandedItems));
            return new TheReadOnlyCollection<IUploadItemCandidate>(expandedDataSetBuildingList);

            UploadItemCandidate CreateNewItem(IFileSystemItem item)
            {
                var referenceStatus = GetReferenceStatus(fileGraph, item.Path.Value.ToFilePath());
                return CreateFileUploadItem(item, referenceStatus);
            }

            UploadItemCandidate CreateNewExpandedItem(FilePath vertexFilePath)
            {
                var referenceStatus = GetReferenceStatus(fileGraph, vertexFilePath);
                var fileUploadItem = fileSystemItemFactory.CreateFileItem(vertexFilePath);
                return CreateFileUploadItem(fileUploadItem, referenceStatus);
            }

            UploadItemCandidate CreateFileUploadItem(IFileSystemItem fileSystemItem, ReferenceStatus referenceStatus)
            {
                // Folders get no parents and are always treated as supported.
                if (!fileSystemItem.IsFile)
                {
                    return new UploadItemCandidate(fileSystemItem, Array.Empty<FilePath>(), referenceStatus, true);
                }

                var isSupportedFileType = IsSupportedFileType(fileSystemItem);
                FilePath itemFilePath = fileSystemItem.Path.Value.ToFilePath();

                var referencingParents = referencingParentsLookup[itemFilePath];
                var parents = referencingParents.Distinct();

                return new UploadItemCandidate(fileSystemItem, parents, referenceStatus, isSupportedFileType);
            }
        }

        private static ReferenceStatus GetReferenceStatus(ILocalFileGraph fileGraph, FilePath vertexFilePath)
        {
            var vertexStatus = fileGraph.GetVertexStatus(vertexFilePath);
            // Cycle and self-reference checks run only for resolved vertices; other statuses skip
            // them.
            var isCircularRef = vertexStatus == VertexStatus.Resolved && fileGraph.IsInCircularReference(vertexFilePath);
            var isRefToSelf = vertexStatus == VertexStatus.Resolved && fileGraph.HasReferenceToSelf(vertexFilePath);
            return MapVertexStatusToReferenceStatus(vertexStatus, isCircularRef, isRefToSelf);
        }

        private IEnumerable<IUploadItemCandidate> GetUpdatedExpandedDataSetForReplaceReference(ILocalFileGraph fileGraph, ILocalFileGraph toMergeGraph)
        {
            // Inclusion flags are captured by path before the rebuild, because
            // GetUpdatedExpandedDataSet creates fresh candidates that all start from the default
            // flag.
            var replacedFileInclusionStatus = ExpandedDataSet.ToDictionary(item => item.GetPath(), item => item.IsIncluded);

            var updatedExpandedDataSet = GetUpdatedExpandedDataSet(fileGraph);

            foreach (var item in updatedExpandedDataSet)
            {
                if (replacedFileInclusionStatus.TryGetValue(item.GetPath(), out var isIncluded))
                {
                    item.IsIncluded = isIncluded;
                }
            }

            // Files that came in through the replacement graph override the captured flags. They
            // are included unless that graph marks them missing. For example, if a new file
            // references a missing file, the new file is included and the missing one is not.
            var newFiles = toMergeGraph.GetVertices();
            foreach (var item in updatedExpandedDataSet.Where(item => newFiles.Contains(item.GetPath())))
            {
                FilePath filePath = item.GetPath().Value.ToFilePath();
                var vertexStatus = toMergeGraph.GetVertexStatus(filePath);
                item.IsIncluded = vertexStatus != VertexStatus.Missing;
            }

            return updatedExpandedDataSet;
        }

        private static ReferenceStatus MapVertexStatusToReferenceStatus(VertexStatus vertexStatus, bool circularRef,
            bool refToSelf)
        {
            // Self-reference is tested before circularity, so a vertex that is both reports as a
            // self-reference. Any status other than missing or resolved maps to None.
            return vertexStatus switch
            {
                VertexStatus.Missing => ReferenceStatus.IsFileMissing,
                VertexStatus.Resolved =>
                    refToSelf ? ReferenceStatus.IsMissingResolvedToSelfReference :
                    circularRef ? ReferenceStatus.IsMissingResolvedToCircularReference :
                    ReferenceStatus.IsMissingResolvedWithoutCircularReference,
                _ => ReferenceStatus.None
            };
        }

        private void InvokeInventorProjectFileRequiredChangedEvent(bool isRequired, FilePath inventorProjectFilePath)
        {
            InventorProjectFileRequiredChanged?.Invoke(isRequired);

            if (inventorProjectFilePath != null)
            {
                SetInventorProjectFilePath(inventorProjectFilePath);
            }
        }

        public void ReplaceReference(FilePath originalFile, FilePath newFile, CancellationToken ct)
        {
            ExceptionUtils.GetNonNullOrThrow(_expandSourceFoldersResult, nameof(_expandSourceFoldersResult), nameof(ReplaceReference));
            ExceptionUtils.GetNonNullOrThrow(_expandFileReferencesResult, nameof(_expandFileReferencesResult), nameof(ReplaceReference));

            var fileGraph = _expandFileReferencesResult.FilesGraph;

            var originalFileVertexStatus = fileGraph.GetVertexStatus(originalFile);
            // Only resolved or missing vertices can be replaced; any other status fails the check.
            Check.IsTrue(originalFileVertexStatus is VertexStatus.Resolved or VertexStatus.Missing, nameof(VertexStatus));

            var newFiles = new[] { newFile };
            // The new file is expanded on its own, using the current project file if one is set.
            var expandSourceFilesResult = dataSetGatherer.ExpandSourceFiles(newFiles, ct,
                InventorProjectFilePath);

            // A project-file request from the new file matters only while no project file has been
            // chosen.
            if (InventorProjectFilePath == null && expandSourceFilesResult.ExpandFileReferencesResult.IsInventorProjectFileRequired)
            {
                InvokeInventorProjectFileRequiredChangedEvent(true, expandSourceFilesResult.ExpandFileReferencesResult.InventorProjectFile);
            }

            var fileGraphToMerge = expandSourceFilesResult.ExpandFileReferencesResult.FilesGraph;

            // The graph is changed in place, and it is the same object as
            // _expandFileReferencesResult.FilesGraph, so the rebuild below sees the merged graph.
            fileGraph.ReplaceSubGraphFromVertex(_expandSourceFoldersResult.Files, originalFile, newFile, fileGraphToMerge);
            // The replacement is marked resolved whatever status the merged graph gave it.
            fileGraph.SetVertexStatus(newFile, VertexStatus.Resolved);

            var updatedExpandedDataSet = GetUpdatedExpandedDataSetForReplaceReference(_expandFileReferencesResult.FilesGraph, fileGraphToMerge);
            SetExpandedDataSet(updatedExpandedDataSet);
        }

        public bool SetFileIncluded(IFileSystemPath path, bool isIncluded)
        {
            // Returns false when no candidate has the path, which is always the case before Expand
            // because the expanded set is still empty.
            var item = _expandedDataSet.FirstOrDefault(x => x.GetPath().Equals(path));
            if (item == null)
            {
                return false;
            }

            item.IsIncluded = isIncluded;
            IncludedDataSetChanged?.Invoke();
            return true;
        }

        public void SetCloudDestination(FolderPath cloudDestinationFolderPath, bool isValid)
        {
            // The destination is stored and announced even when it is invalid. The drive and the
            // derived paths are refreshed only for a valid one, so paths from an earlier valid
            // destination remain.
            CloudDestinationFolderPath = cloudDestinationFolderPath;
            CloudDestinationFolderPathChanged?.Invoke();
            if (isValid)
            {
                _drive = driveSelector.FindDriveByPath(CloudDestinationFolderPath);
                CalculateFolderRelativeDestinationPaths();
            }

            CanAddToDriveChanged?.Invoke();
        }

        private void CalculateFolderRelativeDestinationPaths()
        {
            if (CloudDestinationFolderPath == null || _drive == null)
            {
                return;
            }

            // With no initial items there is nothing to place, so the derived paths keep their
            // previous values.
            if (!InitialDataSet.Any())
            {
                return;
            }

            _workspaceLocation = _drive.Settings.WorkspaceLocation;
            // The destination is made relative to the folder that contains the workspace location,
            // not to the workspace itself.
            FolderPath workspaceLocationFolder = _workspaceLocation.GetDirectoryName();
            ExceptionUtils.GetNonNullOrThrow(workspaceLocationFolder, nameof(workspaceLocationFolder), nameof(CalculateFolderRelativeDestinationPaths));

            FolderRelativeDestination =
                new FolderRelativePath(Directory.RelativePathFromFullPath(workspaceLocationFolder, CloudDestinationFolderPath));

            var relatedDataFolderLocator = relatedDataFolderLocatorFactory.CreateRelatedDataFolderLocator(_drive);

            RelatedDataFolderRelativeDestination =
                relatedDataFolderLocator.GetRelatedDataFolderRelativeToDriveRoot(InitialDataSetFileSystemPaths,
                    CloudDestinationFolderPath);
        }

        public FolderRelativePath GetRelatedDataFolderRelativeDestinationWithDriveHeader()
        {
            FolderRelativePath relatedFolderRelativePath = RelatedDataFolderRelativeDestination;

            if (_workspaceLocation == null || relatedFolderRelativePath == null)
            {
                return null;
            }

            // Prefixes the last name of the workspace location to the related-data path. For
            // example, workspace "…\Drive" and related path "Data\X" give "Drive\Data\X".
            return System.IO.Path.Combine(_workspaceLocation.GetFileName().Value, relatedFolderRelativePath.Value)
                .ToFolderRelativePath();
        }

        public bool IsSupportedFileType(IFileSystemItem fileSystemItem)
        {
            // Callers must pass files only; folders fail this check.
            Check.IsTrue(fileSystemItem.IsFile, nameof(fileSystemItem.IsFile));

            return !FileNameFilterUtilities.ShouldFilter(fileNameFilter, fileSystemItem.Path);
        }
    }
}
