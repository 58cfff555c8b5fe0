/*
 * Helper types for the workspace scanner: a static step that syncs the pending-delete tracker with
 * compare results, a record for modified objects and the placeholder operation each maps to, and a
 * watcher wrapper that cancels a running scan when a relevant change arrives under the scan path.
 * The wrapper owns its watcher and shares the caller's cancellation source; its handler stores the
 * triggering event in FileSystemWatcherChangedEvent before cancelling. Dispose detaches the
 * handler and releases the watcher.
 */
using System.Security.Cryptography;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.Contracts;
using Melvitia.FileSystem.Common.Contracts;
using Polly;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using System.IO;

namespace Melvitia.Core;
/// <summary>
/// Determines the differences between workspace file system and synchronized objects
/// </summary>
internal partial class WorkspaceScanner : IVirtualFileSystemComparer
{
    internal static void UpdatePendingDeleteTracker(IDictionary<string, List<CompareWorkspaceResult.ObjectStatus>> pathToObjectStatusList, IPendingDeleteTracker pendingDeleteTracker)
    {
        // Flattens every status list into (path, object, track, untrack) tuples; only Pending and
        // Untracked statuses carry a sync object, so other statuses become null and are dropped by
        // the Where. For example, a Pending status holding a Delete diff at "a/b" yields ("a/b",
        // obj, true, false).
        var mapping = pathToObjectStatusList.SelectMany(entry =>
            entry.Value.Select(status => (status.Path, SyncObject: status switch
            {
                CompareWorkspaceResult.ObjectStatus.Pending pending => pending.Value.Object.SyncObject,
                CompareWorkspaceResult.ObjectStatus.Untracked untracked => untracked.Value.Object.SyncObject,
                _ => null
            }, ShouldTrack: status is CompareWorkspaceResult.ObjectStatus.Pending { Value: DiffRecord.Delete } or CompareWorkspaceResult.ObjectStatus.Untracked { Value: DiffRecord.Delete },
            ShouldUntrack: status is CompareWorkspaceResult.ObjectStatus.Pending { Value: DiffRecord.Create } or CompareWorkspaceResult.ObjectStatus.Untracked { Value: DiffRecord.Create })))
            .Where(action => action.SyncObject != null);

        foreach (var (path, syncObject, shouldTrack, shouldUntrack) in mapping)
        {
            // Narrows syncObject to non-null for the tracker calls below.
            if (syncObject == null)
            {
                continue;
            }

            // Delete and Create are separate diff kinds, so at most one branch runs per entry; any
            // other diff kind leaves the tracker unchanged.
            if (shouldTrack)
            {
                pendingDeleteTracker.TrackPendingDelete(path, syncObject);
            }
            else if (shouldUntrack && pendingDeleteTracker.TryGetPendingDelete(path) != null)
            {
                // Runs only when the path already has a tracked delete, and removes it by the
                // created object's id rather than by path.
                pendingDeleteTracker.UntrackPendingDeleteById(syncObject.Id);
            }
        }
    }

    /// <summary>
    /// Pairs a modified sync object with its gathered workspace entity, a possible tree match and
    /// the placeholder operation chosen for it.
    /// </summary>
    internal sealed record ModifiedObjectInfo
    (
        string Path,
        SyncObject SyncObject,
        SyncStoreTree.TreeItem? PossibleMatch,
        PlaceholderOperation PlaceholderOperation,
        IWorkspaceGatheredEntity GatheredEntity
    )
    {
        /// <summary>
        /// Only objects whose placeholder is kept go into the scan's tree; the others become
        /// placeholder operations of the result.
        /// </summary>
        public bool Include => PlaceholderOperation == PlaceholderOperation.Keep;

        /// <summary>
        /// The result's placeholder operation for this object, addressed by its id and metadata.
        /// </summary>
        public CompareWorkspaceResult.PlaceholderOperation ToPlaceholderOperation()
        {
            // Delete maps to a Delete operation; Keep and every other value map to
            // CreateOrReplace.
            var path = new FileSystemPath(Path);
            var id = new FileSystemId(SyncObject.Id, SyncObject.ProviderMetadata);
            return PlaceholderOperation == PlaceholderOperation.Delete
                ? new CompareWorkspaceResult.PlaceholderOperation.Delete(path, id)
                : new CompareWorkspaceResult.PlaceholderOperation.CreateOrReplace(path, id);
        }
    }

    /// <summary>
    /// Watches the scan path for the duration of a scan and cancels the scan's token on the first
    /// change that the ignore filter does not exempt.
    /// </summary>
    private sealed class FileSystemWatcherExWrapper : IDisposable
    {
        private readonly IFileSystemWatcherEx _fileSystemWatcherEx;
        private readonly IFileSystem _fileSystem;
        private readonly CancellationTokenSource _innerTokenSource;
        private readonly IScanningPathIgnoreFilter _scanningPathIgnoreFilter;
        private readonly ILogger _logger;

        /// <summary>
        /// Makes Dispose idempotent, so the handler is detached and the watcher disposed only once.
        /// </summary>
        private bool _disposed;

        public FileSystemWatcherExWrapper(
            IFileSystemWatcherExFactory fileSystemWatcherExFactory,
            IFileSystem fileSystem,
            string scanPath,
            CancellationTokenSource innerSourceToken,
            IScanningPathIgnoreFilter scanningPathIgnoreFilter,
            ILogger logger)
        {
            Check.IsNotNull(fileSystemWatcherExFactory, nameof(fileSystemWatcherExFactory));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNullOrWhitespace(scanPath, nameof(scanPath));
            Check.IsNotNull(innerSourceToken, nameof(innerSourceToken));
            Check.IsNotNull(scanningPathIgnoreFilter, nameof(scanningPathIgnoreFilter));
            Check.IsNotNull(logger, nameof(logger));

            // The wrapper owns this watcher and disposes it in Dispose.
            _fileSystemWatcherEx = fileSystemWatcherExFactory.Create(scanPath);
            _fileSystem = fileSystem;
            _innerTokenSource = innerSourceToken;
            _scanningPathIgnoreFilter = scanningPathIgnoreFilter;
            _logger = logger.CreateContextLogger(new[] { nameof(FileSystemWatcherExWrapper) });

            Configure();
            Subscribe();
        }

        /// <summary>
        /// Null until a change cancels the scan; it then holds the event that caused the
        /// cancellation.
        /// </summary>
        public ExtendedFileSystemEventArgs? FileSystemWatcherChangedEvent { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Subscribe()
        {
            _fileSystemWatcherEx.Changed += OnChangedHandler;
        }

        private void Configure()
        {
            // Watches name, attribute, time, security and size changes, so renames, creations and
            // content writes are all reported.
            _fileSystemWatcherEx.NotifyFilter = NotifyFilters.Attributes
                | NotifyFilters.CreationTime
                | NotifyFilters.DirectoryName
                | NotifyFilters.FileName
                | NotifyFilters.LastWrite
                | NotifyFilters.Security
                | NotifyFilters.Size;

            // Covers the whole tree below the scan path, not just its top level.
            _fileSystemWatcherEx.IncludeSubdirectories = true;
            _fileSystemWatcherEx.EnableRaisingEvents = true;
        }

        private void OnChangedHandler(
            object sender,
            ExtendedFileSystemEventArgs e)
        {
            try
            {
                var extendedFileSystemPath = new FileSystemPath(e.FullPath);
                // The path is converted to its extended form before the existence check;
                // fileExists is false for folders and for paths that no longer exist, so both go
                // to the folder check below.
                var extendedPath = extendedFileSystemPath.GetExtendedPath();
                var fileExists = _fileSystem.FileExists(extendedPath);

                // Do not interrupt the scan if an update occurs on an ignored file

                if (e.ChangeType == WatcherChangeTypes.Changed
                    && fileExists
                    && _scanningPathIgnoreFilter.ShouldIgnoreFilteredFile(new FilePath((string)extendedFileSystemPath)))
                {
                    return;
                }

                // Do not interrupt the scan if an update occurs on an already synced folder or on an almost-ignored folder

                if (e.ChangeType == WatcherChangeTypes.Changed
                    && !fileExists
                    && _scanningPathIgnoreFilter.ShouldIgnoreAlreadySyncedFolder(new FolderPath((string)extendedFileSystemPath)))
                {
                    _logger.Information("An update event occurred during a scan on the folder {path}, but it was ignored", extendedFileSystemPath);
                    return;
                }

                // The event is stored before cancelling, so it is already set when the
                // cancellation is observed.
                FileSystemWatcherChangedEvent = e;
                _innerTokenSource.Cancel();
            }
            catch (ObjectDisposedException disposedException)
            {
                // The source can be disposed once the scan has ended; the exception is logged and
                // the event dropped rather than rethrown.
                _logger.Error(
                    disposedException,
                    messageTemplate: $"Failed to cancel token because {nameof(_innerTokenSource)} object is already disposed. Suppressing exception and ignoring event with filepath: {e?.FullPath}");
            }
            catch (Exception unknownException)
            {
                // Any other failure is logged and then rethrown to the watcher.
                _logger.Error(
                    unknownException,
                    messageTemplate: $"Unexpected error in {nameof(FileSystemWatcherEx)} event-handler with filepath: {e?.FullPath}");

                throw;
            }
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The handler is detached before the watcher is disposed, so no further events
                // reach this object.
                _fileSystemWatcherEx.Changed -= OnChangedHandler;
                _fileSystemWatcherEx.Dispose();
            }

            _disposed = true;
        }
    }
}
