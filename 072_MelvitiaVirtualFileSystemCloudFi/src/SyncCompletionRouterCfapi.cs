/*
 * Keeps Cloud Files placeholder state in step with sync events for files inside the drive's
 * workspace. The constructor subscribes a handler to the synced-item event manager, and Dispose
 * removes it, so the router acts only between those two calls. For each event, the handler opens
 * the placeholder at the event path and clears a conflicting pin state on unsynced files. It then
 * sets or creates the placeholder identity from the event's id, dehydrates files that end up
 * unpinned and in sync, and tells the implicit lock manager about in-sync files.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using System;
using CloudFileApi_IPlaceholderFactory = CloudFileApi.IPlaceholderFactory;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Subscribes to synced item events and marks files as inSync
    /// </summary>
    internal sealed class SyncCompletionRouterCfapi : IDisposable
    {
        private readonly IFileSystemItemSyncedEventManager _fileSystemItemSyncedEventManager;
        private readonly IImplicitLockManager _implicitLockManager;
        private readonly CloudFileApi_IPlaceholderFactory _placeholderFactory;
        private readonly IDriveSettings _driveSettings;
        private readonly ILogger _logger;

        /// <summary>
        /// Set by the first Dispose call, so later calls return without trying to unsubscribe
        /// again.
        /// </summary>
        private bool _disposed;

        public SyncCompletionRouterCfapi(IFileSystemItemSyncedEventManager fileSystemItemSyncedEventManager, IImplicitLockManager implicitLockManager, CloudFileApi_IPlaceholderFactory placeholderFactory, IDriveSettings driveSettings, ILogger logger)
        {
            Check.IsNotNull(fileSystemItemSyncedEventManager, nameof(fileSystemItemSyncedEventManager));
            Check.IsNotNull(implicitLockManager, nameof(implicitLockManager));
            Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
            Check.IsNotNull(driveSettings, nameof(driveSettings));
            Check.IsNotNull(logger, nameof(logger));

            _fileSystemItemSyncedEventManager = fileSystemItemSyncedEventManager;
            _implicitLockManager = implicitLockManager;
            _placeholderFactory = placeholderFactory;
            _driveSettings = driveSettings;
            _logger = logger;
            // The event manager holds a reference to this handler, and so to the router, until
            // Dispose unsubscribes it.
            fileSystemItemSyncedEventManager.FileSystemItemSynced += FileSystemItemSyncedEventManager_FileSystemItemSynced;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _fileSystemItemSyncedEventManager.FileSystemItemSynced -= FileSystemItemSyncedEventManager_FileSystemItemSynced;
        }

        private void FileSystemItemSyncedEventManager_FileSystemItemSynced(object sender, FileSystemItemSyncedEventArgs e)
        {
            // Events for paths outside the configured workspace location are ignored.
            if (!Autodesk.Common.IO.Directory.IsDescendentOf(e.Path, _driveSettings.WorkspaceLocation))
            {
                return;
            }

            try
            {
                // The using block closes the placeholder handle on every exit, including when a
                // Cloud Files call throws.
                using (var placeholder = _placeholderFactory.OpenPlaceholder(e.Path))
                {
                    var attributes = placeholder.GetPlaceholderAttributes();
                    var inSync = attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.InSync);
                    var hasPinnedAttribute = attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.Pinned);
                    var hasUnpinnedAttribute = attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.Unpinned);

                    // if the file has both the pinned and unpinned attribute, it shouldn't be pinned
                    if (hasPinnedAttribute && hasUnpinnedAttribute && inSync == false)
                    {
                        // This branch runs only when both pin flags are set and the file is not in
                        // sync. The attributes are read again after the pin calls so that the
                        // checks below see the changed flags.
                        _logger.Log(LogType.Warning, new[] { "EventLog" }, null, "Unsynced file found with both Pinned and Unpinned attributes. Removing pinned attributes for file {filePath}", e.Path);
                        placeholder.SetPinState();
                        placeholder.RemovePinState();

                        attributes = placeholder.GetPlaceholderAttributes();
                    }

                    // The identity is built from the event's id, so an existing placeholder is
                    // re-tagged and a plain file gets this identity when it is converted.
                    var placeholderIdentity = new PlaceholderIdentity(e.Id);

                    // With the mask flag set, the item is already a placeholder and only has its
                    // identity updated, plus the in-sync mark when the event reports InSync.
                    // Otherwise, the file is converted into a placeholder.
                    if (attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.PlaceholderMask))
                    {
                        placeholder.SetIdentity(placeholderIdentity);
                        if (e.InSync)
                        {
                            placeholder.SetInSync(true);
                        }
                    }
                    else
                    {
                        placeholder.ConvertToPlaceholder(placeholderIdentity, true, false);
                    }

                    // Read again because setting the identity, marking in sync or converting can
                    // change the flags.
                    attributes = placeholder.GetPlaceholderAttributes();
                    if (attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.Unpinned) && attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.InSync))
                    {
                        // Dehydration runs only for files that are both unpinned and in sync. The
                        // handler blocks on it, so the code raising the event waits until it
                        // finishes.
                        placeholder.DehydratePlaceholderAsync().WaitSynchronously();
                    }

                    if (attributes.HasFlag(global::CloudFileApi.PlaceholderAttributes.InSync))
                    {
                        _implicitLockManager.FilePathSyced(new Autodesk.Common.IO.FilePath(e.Path));
                    }
                }
            }
            catch (global::CloudFileApi.CloudFileApiException cfapiException)
            {
                // Only CloudFileApiException is caught and logged as a warning; any other
                // exception goes back to the code raising the event.
                _logger.Log(LogType.Warning, null, null, cfapiException, "Failed to mark the item as in sync -- file is probably in use at {Path}", e.Path);
            }
        }
    }
}
