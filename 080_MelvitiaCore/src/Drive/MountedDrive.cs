/*
 * Presents one mounted virtual drive, described by its IDriveSettings, to the rest of the
 * application by coordinating a sync manager, a virtual file system dispatcher, a subscription
 * manager and a remote file system chosen by drive type. The lifecycle methods hand off to the
 * sync manager and then raise drive events. Handlers of those events can put tasks into
 * DependentTasks, and the drive awaits them before the call completes. Queries about items mostly
 * go to the dispatcher, which answers only for locally tracked items. Property values, thumbnails
 * and folder creation combine checks on the local disk with remote translation or remote calls.
 * Path validation checks that a path lies inside the workspace and where it sits relative to the
 * subscribed projects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;

using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.General;
using Melvitia.Core.DataIngestion;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Notifications;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.Drive
{
    internal sealed class MountedDrive : IMountedDrive
    {
        private readonly IDriveSettings _settings;
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        private readonly ISyncManager _syncManager;
        private readonly IFileSystemItemStatusResolver _fileSystemObjectStatusResolver;
        private readonly ILogger _logger;
        private readonly IFileSystemOutOfProcess _fileSystemOutOfProcess;
        private readonly IFileSystem _fileSystem;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IThumbnailProvider _thumbnailProvider;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IDataIngestionLocationValidator _locationValidator;

        /// <summary>
        /// Guards _stopTask so that concurrent callers of StopAsync agree on a single stop
        /// operation.
        /// </summary>
        private readonly object _stopLock = new object();

        /// <summary>
        /// Holds the one stop operation once it has started. It is never cleared, so every later
        /// StopAsync or UnMountAsync call gets this same task back, even if that task faulted.
        /// </summary>
        private Task _stopTask;

        public event EventHandler<DriveEventArgs> DriveStarted;
        public event EventHandler<LockObtainedEventArgs> LockObtained;
        public event EventHandler<LockFailureEventArgs> LockFailed;
        public event EventHandler<DriveEventArgs> DriveDismounted;
        public event EventHandler<DriveEventArgs> DriveShutdown;
        public event Action<FolderPath> WorkspaceScanApplied;
        public event Action StartupScanSettled;
        public event EventHandler<DownloadFailureEventArgs> DownloadFailed;
        public event EventHandler<FileSystemItemEventArgs> DownloadStarted;
        public event EventHandler<FileSystemItemEventArgs> DownloadCompleted;

        /// <summary>
        /// Exposes the dispatcher inside the assembly so callers can reach it directly rather than
        /// through IMountedDrive.
        /// </summary>
        internal IVirtualFileSystemDispatcher VirtualFileSystemDispatcher => _dispatcher;

        public MountedDrive(IDriveSettings settings, IMenuFacilitator menuFacilitator, IDropMenuFacilitator dropMenuFacilitator, IVirtualFileSystemDispatcher dispatcher, ISyncManager syncManager, IFileSystemItemStatusResolver fileSystemObjectStatusResolver, ILogger logger, IFileSystemOutOfProcess fileSystemOutOfProcess, IFileSystem fileSystem, IRemoteFileSystemResolver remoteFileSystemResolver, IThumbnailProvider thumbnailProvider, ISubscriptionManager subscriptionManager, IDataIngestionLocationValidator locationValidator, IStartupScanSettledEvents startupScanSettledEvents)
        {
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(menuFacilitator, nameof(menuFacilitator));
            Check.IsNotNull(dropMenuFacilitator, nameof(dropMenuFacilitator));
            Check.IsNotNull(dispatcher, nameof(dispatcher));
            Check.IsNotNull(fileSystemObjectStatusResolver, nameof(fileSystemObjectStatusResolver));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(fileSystemOutOfProcess, nameof(fileSystemOutOfProcess));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(thumbnailProvider, nameof(thumbnailProvider));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(locationValidator, nameof(locationValidator));
            Check.IsNotNull(startupScanSettledEvents, nameof(startupScanSettledEvents));

            _settings = settings;
            MenuFacilitator = menuFacilitator;
            DropMenuFacilitator = dropMenuFacilitator;
            _dispatcher = dispatcher;
            _syncManager = syncManager;
            _fileSystemObjectStatusResolver = fileSystemObjectStatusResolver;
            _fileSystem = fileSystem;
            // Every log entry from this drive goes through a context logger tagged "Drive".
            _logger = logger.CreateContextLogger(new[] { "Drive" }, null);
            _fileSystemOutOfProcess = fileSystemOutOfProcess;
            // The remote file system is resolved once from the drive type at construction.
            // Property translation, thumbnails, item translation and the remote project folder
            // name all use this instance.
            _remoteFileSystem = remoteFileSystemResolver.GetRemoteFileSystem(settings.DriveType);
            _thumbnailProvider = thumbnailProvider;
            _subscriptionManager = subscriptionManager;
            _locationValidator = locationValidator;

            // These forwarding lambdas pass on the dispatcher's own sender, not this drive. The
            // startup-scan forwarder drops both sender and arguments. The subscriptions are never
            // removed, so each source keeps this drive reachable for as long as the source lives.
            _dispatcher.LockFailed += (s,e) => LockFailed?.Invoke(s,e);
            _dispatcher.LockObtained += (s,e) => LockObtained?.Invoke(s,e);
            startupScanSettledEvents.StartupScanSettled += (s, e) => StartupScanSettled?.Invoke();
        }

        public IDriveSettings Settings => _settings;

        public IMenuFacilitator MenuFacilitator { get; }

        public IDropMenuFacilitator DropMenuFacilitator { get; }

        public async Task InitializeAsync()
        {
            // The sync manager must finish initializing before the mount is logged. If
            // initialization throws, no mount entry is written.
            await _syncManager.InitializeAsync();

            _logger.Log(LogType.Info,
                new[]
                {
                    new KeyValuePair<string, string>("DriveId", Settings.Id.ToString()),
                    new KeyValuePair<string, string>("Workspace", Settings.WorkspaceLocation)
                },
                "Mounting virtual file system for {name}", Settings.Name);
        }


        public async Task StartAsync()
        {
            await _syncManager.StartSyncingAsync().ConfigureAwait(false);

            // DriveStarted is raised only after StartSyncingAsync completes. If syncing fails to
            // start, the exception propagates and no event is raised.
            DriveStarted?.Invoke(this, new DriveEventArgs(this));
        }

        public async Task UnMountAsync()
        {
            // Stopping comes first, so DriveDismounted is raised only after DriveShutdown and its
            // dependent tasks have finished. The dismount handlers' dependent tasks are then
            // awaited before UnMountAsync completes.
            await StopAsync().ConfigureAwait(false);

            var eventArgs = new DriveEventArgs(this);
            DriveDismounted?.Invoke(this, eventArgs);

            await Task.WhenAll(eventArgs.DependentTasks).ConfigureAwait(false);
        }

        public Task StopAsync()
        {
            lock (_stopLock)
            {
                // The async core runs synchronously up to its first incomplete await, so
                // StopSyncingAsync is called while the lock is still held. Callers arriving later
                // wait on the lock and then receive the stored task.
                if (_stopTask == null)
                {
                    _logger.Log(LogType.Debug, "Stopping MountedDrive...");
                    _stopTask = StopAsyncCore();
                }

                return _stopTask;
            }
        }

        private async Task StopAsyncCore()
        {
            // Syncing stops before DriveShutdown is raised, so shutdown handlers run with no sync
            // in progress. The final debug entry is written only after their dependent tasks
            // complete.
            await _syncManager.StopSyncingAsync().ConfigureAwait(false);

            var eventArgs = new DriveEventArgs(this);
            DriveShutdown?.Invoke(this, eventArgs);

            await Task.WhenAll(eventArgs.DependentTasks).ConfigureAwait(false);

            _logger.Log(LogType.Debug, "MountedDrive stopped.");
        }

        /// <summary>
        /// Paths the dispatcher does not track come back as null and are left out, so the result
        /// can hold fewer entries than the input. If a path is repeated, it simply overwrites its
        /// own key.
        /// </summary>
        public IDictionary<FileSystemPath, IFileSystemObjectInformation> GetFileSystemInfos(IEnumerable<FileSystemPath> paths)
        {
            var result = new Dictionary<FileSystemPath, IFileSystemObjectInformation>();

            foreach (var path in paths)
            {
                var objInfo = GetLocalFileSystemInfo(path);
                if(objInfo != null)
                    result[path] = objInfo;
            }

            return result;
        }

        public IFileSystemObjectInformation GetLocalFileSystemInfo(IFileSystemPath path)
        {
            // Answers from the dispatcher's local tracking only, with no remote lookup. Callers
            // treat null as meaning the path is not tracked.
            return _dispatcher.GetLocallyTrackedFileInfo(path);
        }

        private FileSystemId GetFileSystemId(FileSystemPath path)
        {
            var fileSystemInfo = GetLocalFileSystemInfo(path);

            // Yields null for untracked paths. GetThumbnailFromRemoteFileSystemAsync relies on
            // that null to skip the remote request.
            return fileSystemInfo?.FileId;
        }

        public IDictionary<FileSystemPath, IFileSystemObjectExtendedInformation> GetFileSystemExtendedInfos(IEnumerable<FileSystemPath> paths)
        {
            return _dispatcher.GetLocallyTrackedFileExtendedInfo(paths);
        }

        public IEnumerable<PropertyValue> GetProperties(IEnumerable<FileSystemPath> paths, IEnumerable<string> propertyDefinitionIds)
        {
            // An empty path list or an empty id list returns an empty result before any lookup.
            // Duplicate ids make the ToDictionary call below throw, because the keys must be
            // unique. Note that paths is enumerated again later, by the extended-info lookup and
            // possibly by the sync status lookup.
            if (!paths.Any() || !propertyDefinitionIds.Any())
                return Array.Empty<PropertyValue>();

            //to check if id is in there
            var propertyIdsToFind = propertyDefinitionIds.ToDictionary(x => x, x => x, StringComparer.Ordinal);

            // Only tracked items appear in objInfos, so untracked paths add no values at all, not
            // even LocalState.
            var objInfos = GetFileSystemExtendedInfos(paths);

            if (!objInfos.Any())
                return Array.Empty<PropertyValue>();

            var propertyValues = new List<PropertyValue>();

            foreach(var info in objInfos.Values)
            {
                // Each stored property whose key matches a requested id exactly, by ordinal
                // comparison, and whose value is not null is translated by the remote file system.
                // The translation receives the item's whole property dictionary as context, and
                // the result becomes one PropertyValue carrying both value and display value.
                info.Properties.ForEach(entry =>
                {
                    // Check to see whether the properties of the viewer asked for this value.
                    if (propertyIdsToFind.ContainsKey(entry.Key) && entry.Value != null)
                    {
                        var translatedPropertyValue = _remoteFileSystem.TranslateOutgoingPropertyValue(entry.Key, entry.Value, info.Properties);
                        propertyValues.Add(new PropertyValue(info.FileId, Settings.Id, info.RelativePath, entry.Key, translatedPropertyValue.Value, translatedPropertyValue.DisplayValue));
                    }
                });
            }

            // LocalState is usually not a stored property, so it is computed from sync status
            // instead. Example: for paths A and B where only A is tracked, both statuses are
            // resolved, but only A has an entry in objInfos, so exactly one LocalState value is
            // added.
            if (propertyDefinitionIds.Contains("DesktopConnector.Core.LocalState"))
            {
                //DesktopConnector.Core.LocalState takes a little more work as it's made up of two values.

                var syncStatuses = GetSyncStatuses(paths);

                foreach (var syncStatus in syncStatuses)
                {
                    if (objInfos.TryGetValue(syncStatus.Path, out var info))
                    {
                        var localState = DrivePropertyHelper.SyncStatusToLocalStateString(info, syncStatus);
                        propertyValues.Add(new PropertyValue(info.FileId, Settings.Id, info.RelativePath, "DesktopConnector.Core.LocalState", localState));
                    }
                }
            }

            return propertyValues;
        }

        public IEnumerable<IFileSystemObjectExtendedInformation> GetChildren(FolderPath path, bool containersOnly)
        {
            // Validation throws for paths outside the workspace, for paths unrelated to any
            // subscription, and for folders that do not exist, before anything is listed.
            ValidateFolderPath(path);
            var parentFolderPath = path.GetExtendedPath();
            // The disk is listed through the extended form of the path. Each child is then
            // converted back to the normal form, because the dispatcher tracks items by that form.
            // Children the dispatcher does not track are silently missing from the returned
            // values.
            var children = containersOnly
                ? _fileSystem.DirectoryGetDirectories(parentFolderPath)
                : _fileSystem.DirectoryGetFileSystemEntries(parentFolderPath);
            var childFolders = children.Select(p => p.GetNonExtendedPath().ToFileSystemPath());
            return _dispatcher.GetLocallyTrackedFileExtendedInfo(childFolders).Values;
        }

        private void ValidateFileSystemPath(FileSystemPath path, bool projectParentsAreLegal = true)
        {
            // A null relative path means the path does not lie under the workspace location, so
            // NotInDrive is reported before the subscription manager is consulted.
            var relativePath = Autodesk.Common.IO.Directory.TryGetRelativePathFromFullPath(_settings.WorkspaceLocation, path);
            if (relativePath == null)
            {
                throw new ExpectedDriveException(
                    DriveErrorCode.NotInDrive,
                    null,
                    Properties.Resources.DriveExceptionErrorNotInDrive,
                    "The specified file or folder is not in the workspace path.");
            }

            // The subscription manager classifies the path relative to the drive's subscriptions,
            // and the switch below turns that classification into an error or acceptance.
            var pathLocation = _subscriptionManager.ValidatePath(_settings.DriveType, new RelativePath(relativePath));
            switch (pathLocation)
            {
                // The drive root and a subscription's parent folder are accepted by default. They
                // are rejected only when the caller passes projectParentsAreLegal as false.
                case PathLocation.DriveRoot:
                case PathLocation.SubscriptionParent:
                    if (!projectParentsAreLegal)
                    {
                        throw new ExpectedDriveException(
                            DriveErrorCode.OperationNotAllowedOnProjectParent,
                            null,
                            Properties.Resources.DriveExceptionErrorNotProjectDescendent,
                            "The specified file or folder is the parent subscribed project. It should be the descendent of one");
                    }
                    break;
                // A path inside the workspace that relates to no subscription is rejected. The
                // localized message is formatted with the full path.
                case PathLocation.Unrelated:
                    var message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.DriveExceptionErrorNotProjectDescendent, path.Value);
                    throw new ExpectedDriveException(
                        DriveErrorCode.NotProjectDescendent,
                        null,
                        message,
                        "The specified file or folder is not a descendent of a subscribed project.");
               // Any other classification is accepted without further checks.
               default:
                    return;
            } 
        }

        internal void ValidateFolderPath(FolderPath path, bool projectParentsAreLegal = true)
        {
            // Location checks run before the existence check, so a missing folder outside the
            // drive reports NotInDrive rather than FileNotFound.
            ValidateFileSystemPath(path, projectParentsAreLegal);

            var folderPath = path.GetExtendedPath();
            if (!_fileSystem.DirectoryExists(folderPath))
            {
                var message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.IOExceptionErrorNotFound, path.Value);
                throw new ExpectedIOException(
                    IOErrorCode.FileNotFound,
                    null,
                    message,
                    "The specified folder does not exist.");
            }
        }

        public IDisposable PauseDrive()
        {
            // Hands back the sync manager's pause handle unchanged. This drive keeps no record of
            // it.
            return _syncManager.Pause();
        }

        public IEnumerable<IFileSystemItemStatus> GetSyncStatuses(IEnumerable<FileSystemPath> paths)
        {
            // The statuses are resolved lazily, one resolver call per path each time the result is
            // enumerated. Enumerating the result twice queries the resolver twice.
            return paths.Select(path => GetSyncStatus(path));
        }

        public async Task DownloadAsync(global::Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext, FilePath filePath, FileSystemId fileSystemId, Stream outputStream, CancellationToken ct)
        {
            try
            {
                // Start and completion are raised with the file. Any failure, including
                // cancellation, raises DownloadFailed and is then rethrown unchanged.
                DownloadStarted?.Invoke(this, new FileSystemItemEventArgs(filePath));
                await _dispatcher.DownloadFileToStreamAsync(executionContext, filePath, fileSystemId, outputStream, true, ct).ConfigureAwait(false);
                DownloadCompleted?.Invoke(this, new FileSystemItemEventArgs(filePath));
            }
            catch (Exception ex)
            { 
                // The exception is reported to handlers before being rethrown. Exceptions thrown
                // by DownloadStarted or DownloadCompleted handlers are also inside the try, so
                // they raise DownloadFailed too. If a DownloadFailed handler throws, that
                // exception propagates instead of the original one.
                DownloadFailed?.Invoke(this, new DownloadFailureEventArgs(filePath, ex));
                throw;
            }
        }

        public async Task<IFileSystemObjectExtendedInformation> GetOrCreateFolderAsync(FolderRelativePath parentFolder, FolderRelativePath folderPath, CancellationToken ct)
        {
            // This combines workspace, parent and folderPath, so it is the full path of the target
            // folder itself, which is the folder checked for existence.
            var parentFolderPath = new FolderPath(Path.Combine(_settings.WorkspaceLocation, parentFolder, folderPath));
            var parentFolderPathExtended = parentFolderPath.GetExtendedPath();

            // A missing target is created remotely. An existing one must already be tracked,
            // otherwise InvalidOperationException is thrown rather than creating anything.
            if (!_fileSystem.DirectoryExists(parentFolderPathExtended))
            {
                return await CreateFolderAsync(parentFolder, folderPath, ct).ConfigureAwait(false);
            }
            else
            {
                if (!GetFileSystemExtendedInfos(new[] { parentFolderPath }).TryGetValue(parentFolderPath, out var folderInfo))
                {
                    throw new InvalidOperationException("Folder exists but cannot retrieve information for it.");
                }

                return folderInfo;
            }
        }

        private async Task<IFileSystemObjectExtendedInformation> CreateFolderAsync(FolderRelativePath parentFolder, FolderRelativePath folderPath, CancellationToken ct)
        {
            var resolvedParentFolder = new FolderPath(Path.Combine(_settings.WorkspaceLocation, parentFolder));
            var resolvedFolder = new FolderPath(Path.Combine(resolvedParentFolder, folderPath));

            //Since folder path might have multiple layers of subfolders, walk the tree to find path to create
            var currentFolderPath = resolvedFolder.Value;
            var folders = new List<string>();
            // Walks upward from the target until it reaches a folder that exists, collecting each
            // missing level. Example: parent P and folderPath a\b\c with P\a present collects
            // P\a\b\c, then P\a\b, and stops at P\a.
            while (!_fileSystem.DirectoryExists(currentFolderPath.GetExtendedPath()))
            {
                folders.Add(currentFolderPath);
                currentFolderPath = Path.GetDirectoryName(currentFolderPath);
                // Climbing above the resolved parent folder means not even the parent exists, so
                // the walk stops with an exception instead of creating folders outside it.
                if (currentFolderPath.Length < resolvedParentFolder.Value.Length)
                {
                    //something is wrong with input: there is no common base folder
                    throw new InvalidOperationException("Parent path doesn't exist");
                }
            }

            //Need to process from the top-most level folder down
            //This code order relies on Folders being created top-down recursively without duplicate folders so the the last folder is the leaf folder
            folders.Reverse();

            //Create folders
            var results = new List<IFileSystemObjectInformation>();
            // The reversed list runs top-down, so each remote creation happens after its parent's.
            // The calls are awaited one at a time, and a failure partway leaves the upper levels
            // already created. GetOrCreateFolderAsync calls this only after finding the target
            // missing, so the list normally holds at least the leaf.
            foreach (var folder in folders)
            {
                // Each entry is split into its containing folder and its own name, which are the
                // two arguments the dispatcher's remote folder creation takes.
                var folderFolderPath = new FolderPath(Path.GetDirectoryName(folder));
                var folderFileSystemName = new FileSystemName(Path.GetFileName(folder));
                results.Add(await _dispatcher.CreateRemoteFolderAsync(folderFolderPath, folderFileSystemName, ct).ConfigureAwait(false));
            }

            //Create results in extended object info format for the ui
            //This is actually inaccurate and not the data model intended for virtual drive.
            //This data useful for getting the path that was created and in multiple refreshes should get new information

            var leafFolderInfo = results.Last();
            // Only the leaf folder's basic information is carried over. Lock and compliance are
            // marked unknown, the naming standard is empty, and the property dictionary is empty
            // and compares keys ignoring case.
            var info = new FileSystemObjectExtendedInformation
                (leafFolderInfo, FileLockInformation.UnknownLockInformation, FileComplianceInformation.UnknownCompliance(), FolderNamingStandard.Empty,
                new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase), true
                );

            return info;
        }

        /// <summary>
        /// Existence is tested on the extended path, but deletion passes the original path to the
        /// out-of-process file system. Items that are neither an existing file nor an existing
        /// folder are skipped without error.
        /// </summary>
        public void DeleteItems(IEnumerable<FileSystemPath> items)
        {
            foreach (var item in items)
            {
                var path = item.GetExtendedPath();
                if (_fileSystem.FileExists(path))
                {
                    _fileSystemOutOfProcess.DeleteFile(new FilePath(item.Value));
                }
                else if (_fileSystem.DirectoryExists(path))
                {
                    _fileSystemOutOfProcess.DeleteDirectory(new FolderPath(item.Value));
                }
            }
        }

        public FilePath GetInventorProjectFromWorkspacePaths(FilePath path)
        {
            // A null result means the dispatcher found no subscription folder for the file, and
            // then no project file is returned.
            var relativeSubscriptionPath = _dispatcher.GetSubscriptionFolderPath(path);
            if (relativeSubscriptionPath == null)
                return null;

            // The same relative subscription path is anchored once under the local workspace and
            // once under the remote file system's folder name. Both forms, together with the local
            // directory, are passed to the project-file helper.
            var localProjectPath = Path.Combine(_settings.WorkspaceLocation, relativeSubscriptionPath);
            var remoteProjectPath = Path.Combine(_remoteFileSystem.FolderName, relativeSubscriptionPath);
            var localProjectDir = _fileSystem.GetDirectoryName(localProjectPath);

            return InventorProjectFile.GetOrCreateInventorProjectFile(null, remoteProjectPath, localProjectPath, localProjectDir);
        }

        public Task<IReadOnlyDictionary<string, IFileSystemObjectInformation>> GetItemsByPermanentIdsAsync(IEnumerable<string> ids, CancellationToken ct)
        {
            // Permanent-id lookups go straight to the dispatcher with no validation or filtering
            // here.
            return _dispatcher.GetItemsByPermanentIdsAsync(ids, ct);
        }

        public IReadOnlyDictionary<FileSystemPath, string> GetPermanentIdsForItems(IEnumerable<FileSystemPath> items)
        {
            return _dispatcher.GetPermanentIdsForItems(items);
        }

        public IFileSystemObjectInformation GetItemByServerId(string serverId)
        {
            return _dispatcher.GetItemByServerId(serverId);
        }

        public Task<IEnumerable<IReferencedItemInfoResult>> GetReferencedItemsAsync(FilePath filePath, CancellationToken ct)
        {
            return _dispatcher.GetReferencedItemsAsync(filePath, ct);
        }

        public Task<IFileSystemObjectInformation> GetItemFromDataAsync(string data, CancellationToken cancellationToken)
        {
            return _dispatcher.GetItemFromDataAsync(data, cancellationToken);
        }

        /// <summary>
        /// Anything that is not an existing file, including an existing folder, gets null. The
        /// local thumbnail is tried only when the sync status says the file is on disk. The remote
        /// one is fetched whenever the local attempt was skipped or returned null.
        /// </summary>
        public async Task<byte[]> GetThumbnailAsync(FileSystemPath fileOrFolderPath, int size, CancellationToken cancellationToken)
        {
            Check.IsNotNull(fileOrFolderPath, nameof(fileOrFolderPath));

            if (!_fileSystem.FileExists(fileOrFolderPath))
                return null;

            var filePath = new FilePath(fileOrFolderPath);
            var thumbnail = IsOnDisk(filePath) ? GetThumbnailFromLocalFileSystem(filePath) : null;
            thumbnail ??= await GetThumbnailFromRemoteFileSystemAsync(filePath, size, cancellationToken).ConfigureAwait(false);
            return thumbnail;
        }

        private async Task<byte[]> GetThumbnailFromRemoteFileSystemAsync(FilePath filePath, int size, CancellationToken cancellationToken)
        {
            // Untracked files have no file system id, so null is returned without contacting the
            // remote service. Otherwise the id's metadata is validated before the remote thumbnail
            // request.
            var fileSystemId = GetFileSystemId(filePath);
            if (fileSystemId == null)
                return null;

            fileSystemId.ThrowIfInvalidMetaData(filePath);
            return await _remoteFileSystem.GetThumbnailAsync(fileSystemId, size, cancellationToken).ConfigureAwait(false);
        }

        private byte[] GetThumbnailFromLocalFileSystem(FilePath filePath)
        {
            return _thumbnailProvider.GetThumbnailAsBytes(filePath);
        }

        private IFileSystemItemStatus GetSyncStatus(FileSystemPath path)
        {
            return _fileSystemObjectStatusResolver.GetSyncStatus(path);
        }

        private bool IsOnDisk(FileSystemPath path)
        {
            // A file counts as on disk only when the status resolver reports OnDisk, so a tracked
            // file whose content is only remote goes to the remote thumbnail path.
            var status = GetSyncStatus(path);
            return status.OnDisk;
        }

        public IEnumerable<TranslationResult> TranslateItems(IEnumerable<TranslationItem> items)
        {
            Check.IsNotNull(items, nameof(items));

            // An empty input returns immediately without calling the remote file system. A
            // non-empty one is passed through as given.
            if (!items.Any())
                return Array.Empty<TranslationResult>();

            return _remoteFileSystem.TranslateItems(items);
        }

        public void OnFileOpened(FilePath filePath)
        {
            _dispatcher.OnFileOpened(filePath);
        }

        public bool HasExistingData()
        {
            // Any subscription in any store for this mount counts, whatever its subscribe state.
            var subscriptions = _subscriptionManager.GetAllAcrossStoresForMount();
            return subscriptions.Count > 0;
        }

        public IEnumerable<FileSystemName> GetExpectedItemsUnderRoot()
        {
            var subscriptions = _subscriptionManager.GetAllAcrossStoresForMount();
            // Only subscriptions that are subscribed or attempted are used. Each one contributes
            // its parent path as a name, and Distinct collapses subscriptions that share a parent
            // into one expected item.
            var expectedItems = subscriptions.SubscribedOrAttemptedSubscribe()
                .Select(s => s.ParentPath.Value.ToFileSystemName());
            return expectedItems.Distinct();
        }

        public bool IsPathValidUnderRoot(FileSystemPath path)
        {
            var subscriptions = _subscriptionManager.GetAllAcrossStoresForMount();
            foreach (var subscription in subscriptions)
            {
                // Unlike GetExpectedItemsUnderRoot, this checks every subscription regardless of
                // state. A path is valid when it equals either a subscription's parent folder or
                // its subscription folder under the workspace. Deeper descendants do not match.
                var parentPath = Path.Combine(_settings.WorkspaceLocation, subscription.ParentPath).ToFolderPath();
                if (path.Equals(parentPath))
                {
                    return true;
                }

                var subscriptionPath = Path.Combine(_settings.WorkspaceLocation, subscription.SubscriptionFolderPath).ToFolderPath();
                if (path.Equals(subscriptionPath))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsValidLocationToAddFiles(FolderPath folderPath)
        {
            // Only the validity flag is returned, and the validator's message is discarded.
            return _locationValidator.ValidateDestinationWithMessage(folderPath).IsValidLocation;
        }

        public async Task<IWorkspaceScanResult> ScanWorkspaceAsync(ScanSource scanSource, FolderPath subscriptionPath, IPathsRequiringScanTracker pathsRequiringScanTracker, CancellationToken cancellationToken)
        {
            // Scans run with an empty execution context. The result is only returned here; it is
            // not applied.
            return await _dispatcher.ScanWorkspaceAsync(global::Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, scanSource, subscriptionPath, pathsRequiringScanTracker, cancellationToken).ConfigureAwait(false);
        }

        public async Task ApplyWorkspaceScanResultAsync(FolderPath subscriptionPath, IPathsRequiringScanTracker pathsRequiringScanTracker, IWorkspaceScanResult workspaceScanResult)
        {
            await _dispatcher.ApplyWorkspaceScanResultAsync(global::Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, subscriptionPath, pathsRequiringScanTracker, workspaceScanResult).ConfigureAwait(false);
            // WorkspaceScanApplied is raised only after the dispatcher finishes applying the
            // result. If applying throws, the event is not raised.
            WorkspaceScanApplied?.Invoke(subscriptionPath);
        }

        public string GetAppHandlerUri(FileSystemPath fullFilePath)
        {
            // The handler URI comes entirely from the dispatcher, and the path is not validated
            // here.
            return _dispatcher.GetAppHandlerUri(fullFilePath);
        }
    }
}
