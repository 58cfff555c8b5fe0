/*
 * Turns a user's selection of files and folders into one graph of files and the references between
 * them, for building a data set. ExpandSourceFiles takes a single snapshot of the selection, finds
 * the common root folder and expands folders into files through the folder expander. It then
 * resolves an Inventor project file unless the caller supplies one, and asks the local reference
 * gatherer for each file's references. Those results are merged into one graph whose edges are
 * flagged when a stored reference must be rewritten. Project-file resolution and reference
 * gathering each raise a Started event and then either a Completed or a Faulted event, and
 * exceptions are rethrown after the Faulted event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.IO;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Keeps no mutable state apart from event subscribers, since every field is assigned once in
    /// the constructor. The output therefore depends only on the arguments, the injected services
    /// and the current settings.
    /// </summary>
    internal sealed class DataSetGatherer : IDataSetGatherer
    {
        private readonly ILocalReferenceGatherer _localReferenceGatherer;
        private readonly IInventorProjectResolver _inventorProjectResolver;
        private readonly IDataSetGathererFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;
        private readonly ILongPathHelper _longPathHelper;
        /// <summary>
        /// Read twice per gathering: once to filter missing vertices and edges out of each file's
        /// references, and again in the missing-file predicate handed to the graph factory.
        /// </summary>
        private readonly IDataSetGathererSettings _dataSetGathererSettings;
        private readonly IGraphFactory _graphFactory;
        private readonly IFolderExpander _folderExpander;

        public DataSetGatherer(
            ILocalReferenceGatherer localReferenceGatherer,
            IInventorProjectResolver inventorProjectResolver,
            IDataSetGathererFileSystem fileSystem,
            IFileSystemUtils fileSystemUtils,
            ILongPathHelper longPathHelper,
            IDataSetGathererSettings dataSetGathererSettings,
            IGraphFactory graphFactory,
            IFolderExpander folderExpander)
        {
            _localReferenceGatherer = localReferenceGatherer;
            _inventorProjectResolver = inventorProjectResolver;
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
            _longPathHelper = longPathHelper;
            _dataSetGathererSettings = dataSetGathererSettings;
            _graphFactory = graphFactory;
            _folderExpander = folderExpander;
        }

        /// <summary>
        /// These events and the three below are raised synchronously on whichever thread calls
        /// ExpandFileReferences or ExpandSourceFiles, so handlers run inside that call.
        /// </summary>
        public event EventHandler GetInventorProjectFileStarted;
        public event EventHandler<GetInventorProjectFileCompletedEventArgs> GetInventorProjectFileCompleted;
        public event EventHandler<ExceptionEventArgs> GetInventorProjectFileFaulted;
        public event EventHandler GetReferencesStarted;
        public event EventHandler<GetReferencesCompletedEventArgs> GetReferencesCompleted;
        public event EventHandler<ExceptionEventArgs> GetReferencesFaulted;

        /// <summary>
        /// Delegates straight to the folder expander and raises no events.
        /// </summary>
        public IExpandSourceFoldersResult ExpandSourceFolders(
            IEnumerable<Autodesk.Common.IO.IFileSystemPath> filesAndFolders,
            CancellationToken cancellationToken)
        {
            return _folderExpander.ExpandSourceFolders(
                filesAndFolders,
                cancellationToken);
        }

        /// <summary>
        /// Gathers references only for filesToAdd, and uses rootFolder solely to decide which edges
        /// need fixing. When existingInventorProjectFile is given, the resolver is skipped, so no
        /// project-file events fire.
        /// </summary>
        public IExpandFileReferencesResult ExpandFileReferences(
            Autodesk.Common.IO.FolderPath rootFolder,
            IEnumerable<Autodesk.Common.IO.FilePath> filesToAdd,
            CancellationToken cancellationToken,
            Autodesk.Common.IO.FilePath existingInventorProjectFile = null)
        {
            var fullInventorProjectFilePath = existingInventorProjectFile;
            
            // The data set may already contain an Inventor Project File, this prevents the need to resolve one.
            bool inventorProjectFileResolved = existingInventorProjectFile != null;

            if (existingInventorProjectFile == null)
            {
                var (proceed, newInventorProjectFile) = GetInventorProjectFileWithEvents(filesToAdd);
                fullInventorProjectFilePath = newInventorProjectFile;

                // The empty result is returned only when the resolver says not to proceed and also
                // returns no file. A false proceed that still comes with a file falls through and
                // gathers normally with that file.
                if (!proceed && newInventorProjectFile == null)
                {
                    // Return empty graph since user has cancelled.
                    return new ExpandFileReferencesResult(
                        new LocalFileGraph(),
                        true,
                        null,
                        Array.Empty<string>());
                }
                
                // A true proceed with no file yields false here, and gathering still runs with a
                // null project file.
                inventorProjectFileResolved = newInventorProjectFile != null;
            }

            // Compute all the graph nodes (files) and their edges (references).
            var fileGraph = GetReferencesWithEvents(fullInventorProjectFilePath, filesToAdd, rootFolder, cancellationToken);

            // The graph's localized errors are copied into the result so callers need not query
            // the graph for them.
            return new ExpandFileReferencesResult(fileGraph, inventorProjectFileResolved, fullInventorProjectFilePath, fileGraph.LocalizedErrors);
        }

        public IExpandSourceFilesResult ExpandSourceFiles(
            IEnumerable<Autodesk.Common.IO.IFileSystemPath> filesAndFolders,
            CancellationToken cancellationToken,
            Autodesk.Common.IO.FilePath existingInventorProjectFile = null)
        {
            // Materialized once so that a lazy source is enumerated a single time and the root
            // folder and folder expansion see the same items.
            List<Autodesk.Common.IO.IFileSystemPath> filesAndFoldersSnapshot = filesAndFolders.ToList();
            // Runs before any expansion, so an empty, over-long or mixed-parent selection throws
            // before the disk is walked or any event fires.
            Autodesk.Common.IO.FolderPath rootFolder = GetRootFolder(filesAndFoldersSnapshot);

            IExpandSourceFoldersResult expandFilesAndFoldersResult = ExpandSourceFolders(filesAndFoldersSnapshot, cancellationToken);

            // Receives the expanded file list rather than the original folders; the root computed
            // from the original selection is what decides reference fixing.
            IExpandFileReferencesResult expandFilesAndReferencesResult =
                ExpandFileReferences(
                    rootFolder,
                    expandFilesAndFoldersResult.Files, 
                    cancellationToken,
                    existingInventorProjectFile);

            return new ExpandSourceFilesResult(
                expandFilesAndFoldersResult.Files,
                expandFilesAndFoldersResult.EmptyFolders,
                rootFolder,
                expandFilesAndReferencesResult);
        }

        /// <summary>
        /// We need to fix an Inventor reference if it's a full path, if it's outside the Root Folder or if the file is missing
        /// </summary>
        private static bool DoesReferenceNeedFixing(ILocalFileEdge edge, Autodesk.Common.IO.FolderPath rootFolder)
        {
            // A reference counts as a full path if any one of its stored paths is rooted. For
            // example, "C:\Lib\bolt.ipt" needs fixing, while "..\bolt.ipt" alone does not.
            bool referenceIsFullPath = edge.StoredPaths.Any(Path.IsPathRooted);
            // With root C:\Data, a child at D:\Lib\bolt.ipt is outside and needs fixing, whereas
            // C:\Data\Sub\bolt.ipt does not.
            bool referenceIsOutsideRootFolder = !Autodesk.Common.IO.Directory.IsDescendentOf(edge.Child.Path, rootFolder);
            bool fileIsMissing = edge.Child.IsFileMissing;

            // Any one of the three conditions is enough; a relative, in-root reference to an
            // existing file is the only case left unflagged.
            return referenceIsFullPath || referenceIsOutsideRootFolder || fileIsMissing;
        }

        /// <summary>
        /// Determines which directory is the root folder that contains all of the file system paths
        /// in the list.
        /// </summary>
        public Autodesk.Common.IO.FolderPath GetRootFolder(IEnumerable<Autodesk.Common.IO.IFileSystemPath> paths)
        {
            // Copied to an array because the sequence is checked for emptiness, indexed and
            // scanned again.
            var pathsArray = paths.ToArray();
            if (!pathsArray.Any())
                throw new ArgumentOutOfRangeException(nameof(paths), "pathsArray unexpectedly empty");

            var somepath = pathsArray[0];
            // Only the first path is checked for excess length, after conversion to its long-path
            // form.
            string longSomepath = _longPathHelper.GetLongPath(somepath.Value);
            if (_fileSystemUtils.HasLongPath(longSomepath))
                throw new PathTooLongException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.UploadErrorMessageOfFilePathTooLongException,
                        longSomepath));

            // The root is the parent directory of the first path, not a computed common ancestor.
            // For example, [C:\A\x.ipt, C:\A\B\y.ipt] gives root C:\A and passes, but
            // [C:\A\B\y.ipt, C:\A\x.ipt] gives root C:\A\B and throws at the check below.
            Autodesk.Common.IO.FolderPath rootFolder = PathMethods.GetDirectoryName(somepath);
            // Guards the rest of the method against a path whose parent directory could not be
            // determined.
            ExceptionUtils.GetNonNullOrThrow(rootFolder, nameof(rootFolder), nameof(GetRootFolder));

            // Array.Exists stops at the first path that is not under the root.
            bool notAllofSameParent = Array.Exists(pathsArray, p => !Autodesk.Common.IO.Directory.IsDescendentOf(p.Value, rootFolder));
            if (notAllofSameParent)
                throw new ArgumentOutOfRangeException(nameof(paths), "The files selected for import do not all have a common parent folder");

            return rootFolder;
        }

        /// <summary>
        /// Pass-through to the folder expander; shouldThrowLongPathException is forwarded
        /// unchanged.
        /// </summary>
        public IReadOnlyCollection<Autodesk.Common.IO.FilePath> GetAllValidFilePathsRecursively(
            Autodesk.Common.IO.FolderPath folderPath,
            bool shouldThrowLongPathException,
            CancellationToken cancellationToken)
        {
            return _folderExpander.GetAllValidFilePathsRecursively(
                folderPath,
                shouldThrowLongPathException,
                cancellationToken);
        }

        /// <summary>
        /// Same pass-through as above, for the direct contents of one folder.
        /// </summary>
        public IReadOnlyCollection<Autodesk.Common.IO.FilePath> GetAllValidFilePathsInDirectory(
            Autodesk.Common.IO.FolderPath folderPath,
            bool shouldThrowLongPathException,
            CancellationToken cancellationToken)
        {
            return _folderExpander.GetAllValidFilePathsInDirectory(
                folderPath,
                shouldThrowLongPathException,
                cancellationToken);
        }

        /// <summary>
        /// Wraps the resolver call in events. Completed reports userCancelled as !proceed and
        /// projectFileSelected as whether a file came back, so both can be true at once.
        /// </summary>
        private (bool proceed, Autodesk.Common.IO.FilePath ipjFile) GetInventorProjectFileWithEvents(
            IEnumerable<Autodesk.Common.IO.FilePath> filesToAdd)
        {
            FireGetInventorProjectFileStarted();

            try
            {
                var (proceed, ipjFile) = _inventorProjectResolver.GetInventorProjectFile(
                    filesToAdd,
                    IntPtr.Zero);

                FireGetInventorProjectFileCompleted(!proceed, ipjFile != null);
                return (proceed, ipjFile);
            }
            catch (Exception ex)
            {
                FireGetInventorProjectFileFaultedEvent(ex);
                // A bare throw rethrows the original exception with its stack trace after
                // subscribers have seen it.
                throw;
            }
        }
        
        /// <summary>
        /// On success, Completed reports the number of selected files, the total number of graph
        /// vertices and the number of edges. For example, 2 selected assemblies that share 3 parts
        /// give 2 and 5. The selected files are counted by enumerating filesToAdd a second time.
        /// </summary>
        private ILocalFileGraph GetReferencesWithEvents(
            Autodesk.Common.IO.FilePath inventorProjectFile,
            IEnumerable<Autodesk.Common.IO.FilePath> filesToAdd,
            Autodesk.Common.IO.FolderPath rootFolder,
            CancellationToken cancellationToken)
        {
            FireGetReferencesStartedEvent();

            try
            {
                ILocalFileGraph result = GetReferences(inventorProjectFile, filesToAdd, rootFolder, cancellationToken);
                int numberOfFiles = result.GetVertices().Count();
                int numberOfReferences = result.GetEdges().Count();
                FireGetReferencesCompletedEvent(filesToAdd.Count(), numberOfFiles, numberOfReferences);
                return result;
            }
            catch (Exception ex)
            {
                FireGetReferencesFaultedEvent(ex);
                throw;
            }
        }

        private ILocalFileGraph GetReferences(
            Autodesk.Common.IO.FilePath inventorProjectFile,
            IEnumerable<Autodesk.Common.IO.FilePath> filesToAdd,
            Autodesk.Common.IO.FolderPath rootFolder,
            CancellationToken cancellationToken)
        {
            // Sets merge results across files, so a part referenced by several selected files
            // appears once as a vertex, and repeated error texts appear once.
            var vertices = new HashSet<Autodesk.Common.IO.FilePath>();
            var edges = new HashSet<LocalFileEdge>();
            var errors = new HashSet<string>();
            var statusMap = new Dictionary<Autodesk.Common.IO.FilePath, VertexStatus>();

            foreach (var localReference in filesToAdd)
            {
                // Cancellation is checked before each file and once more after the loop, throwing
                // OperationCanceledException.
                cancellationToken.ThrowIfCancellationRequested();

                ILocalReferenceGraph localReferenceGraph =
                    _localReferenceGatherer.GetReferences(
                        localReference,
                        true,
                        inventorProjectFile,
                        cancellationToken);

                var referenceVertices = localReferenceGraph.Vertices.ToList();
                IEnumerable<ILocalFileEdge> referenceEdges = localReferenceGraph.Edges;
                // When missing references are excluded, missing vertices are dropped, and so is
                // every edge that touches a missing parent or child.
                if (!_dataSetGathererSettings.ShouldIncludeMissingReferences)
                {
                    referenceVertices = referenceVertices.Where(v => !v.IsFileMissing)
                        .ToList();
                    referenceEdges = referenceEdges.Where(e => !e.Parent.IsFileMissing && !e.Child.IsFileMissing);
                }

                var referencePaths = referenceVertices.Select(v => v.Path);
                vertices.UnionWith(referencePaths);

                // ToDictionary throws if one gatherer result lists the same path twice. Across
                // files, the loop below lets the status from the later file overwrite an earlier
                // one.
                var referenceStatusMap = referenceVertices.ToDictionary(
                    vertex => vertex.Path,
                    // NOTE, with respect to a Data Set, all references will be None, though missing references
                    // can remain missing in the resulting file state.
                    vertex => vertex.IsFileMissing ? VertexStatus.Missing : VertexStatus.None);

                foreach (var entry in referenceStatusMap)
                    statusMap[entry.Key] = entry.Value;

                // The Select is lazy, so DoesReferenceNeedFixing runs for each edge only when
                // UnionWith below enumerates it.
                var referenceEdgesList = referenceEdges.Select(edge =>
                {
                    var fixReference =
                        DoesReferenceNeedFixing(edge, rootFolder);
                    var parentFilePath = edge.Parent.Path;
                    var childFilePath = edge.Child.Path;
                    return new LocalFileEdge(
                        parentFilePath,
                        childFilePath,
                        edge.ReferenceId,
                        fixReference);
                });

                edges.UnionWith(referenceEdgesList);
                // Only the error texts are kept; the keys of the Errors dictionary are dropped.
                errors.UnionWith(localReferenceGraph.Errors.Values);
            }
            cancellationToken.ThrowIfCancellationRequested();

            return CreateLocalFileGraph(vertices, edges, statusMap, errors);
        }

        /// <summary>
        /// The predicate given to the factory returns true only when missing references are
        /// excluded and the file is absent on disk at the time the factory calls it. When missing
        /// references are included, it always returns false.
        /// </summary>
        private ILocalFileGraph CreateLocalFileGraph(
            IEnumerable<Autodesk.Common.IO.FilePath> vertices,
            IEnumerable<LocalFileEdge> edges,
            Dictionary<Autodesk.Common.IO.FilePath, VertexStatus> statusMap,
            IEnumerable<string> errors)
        {
            return _graphFactory.CreateGraph(
                vertices,
                edges,
                statusMap,
                filePath => !_dataSetGathererSettings.ShouldIncludeMissingReferences && !_fileSystem.FileExists(filePath.Value),
                errors);
        }

        /// <summary>
        /// Each Fire helper uses a null-conditional invoke, so raising an event with no subscribers
        /// does nothing; the sender is always this gatherer.
        /// </summary>
        private void FireGetInventorProjectFileStarted()
        {
            GetInventorProjectFileStarted?.Invoke(this, EventArgs.Empty);
        }

        private void FireGetInventorProjectFileCompleted(bool userCancelled, bool projectFileSelected)
        {
            GetInventorProjectFileCompleted?.Invoke(this, new GetInventorProjectFileCompletedEventArgs(userCancelled, projectFileSelected));
        }

        private void FireGetInventorProjectFileFaultedEvent(Exception ex)
        {
            GetInventorProjectFileFaulted?.Invoke(this, new ExceptionEventArgs(ex));
        }

        private void FireGetReferencesStartedEvent()
        {
            GetReferencesStarted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The argument order is initial files, total files, then references, matching the
        /// event-args constructor.
        /// </summary>
        private void FireGetReferencesCompletedEvent(int numberOfInitialFiles, int totalNumberOfFiles, int numberOfReferences)
        {
            GetReferencesCompleted?.Invoke(this, new GetReferencesCompletedEventArgs(numberOfInitialFiles, totalNumberOfFiles, numberOfReferences));
        }

        private void FireGetReferencesFaultedEvent(Exception ex)
        {
            GetReferencesFaulted?.Invoke(this, new ExceptionEventArgs(ex));
        }
    }

    /// <summary>
    /// Filled from the resolver result, with UserCancelled set to the negated proceed flag and
    /// ProjectFileSelected set to whether a project file came back.
    /// </summary>
    internal sealed class GetInventorProjectFileCompletedEventArgs : EventArgs
    {
        public GetInventorProjectFileCompletedEventArgs(bool userCancelled, bool projectFileSelected)
        {
            UserCancelled = userCancelled;
            ProjectFileSelected = projectFileSelected;
        }

        public bool UserCancelled { get; }

        public bool ProjectFileSelected { get; }
    }

    internal sealed class ExpandFoldersCompletedEventArgs : EventArgs
    {
        public ExpandFoldersCompletedEventArgs(
            int numberOfInitialFilesAndFolders,
            int totalNumberOfFiles,
            int totalEmptyFolders)
        {
            NumberOfInitialFilesAndFolders = numberOfInitialFilesAndFolders;
            TotalNumberOfFiles = totalNumberOfFiles;
            TotalEmptyFolders = totalEmptyFolders;
        }

        public int NumberOfInitialFilesAndFolders { get; }

        public int TotalNumberOfFiles { get; }

        public int TotalEmptyFolders { get; }
    }

    /// <summary>
    /// Counts as computed in GetReferencesWithEvents: selected files, vertices in the merged graph,
    /// and edges in the merged graph.
    /// </summary>
    internal sealed class GetReferencesCompletedEventArgs : EventArgs
    {
        public GetReferencesCompletedEventArgs(int numberOfInitialFiles, int totalNumberOfFiles, int numberOfReferences)
        {
            NumberOfInitialFiles = numberOfInitialFiles;
            TotalNumberOfFiles = totalNumberOfFiles;
            NumberOfReferences = numberOfReferences;
        }

        public int NumberOfInitialFiles { get; }

        public int TotalNumberOfFiles { get; }

        public int NumberOfReferences { get; }
    }

    /// <summary>
    /// Carries the exception to the Faulted handlers; the same exception is then rethrown to the
    /// caller.
    /// </summary>
    internal sealed class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception ex)
        {
            Exception = ex;
        }

        public Exception Exception { get; }
    }
}
