/*
 * Builds sync completion routers that all share the same event manager, lock manager, drive
 * settings and placeholder factory. It keeps every router it hands out, so that its own Dispose
 * can dispose them. CreateRouter and Dispose coordinate through a single lock object, so a router
 * created while the factory is being disposed is disposed at once instead of being tracked.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.FileSystem.Common.Contracts;
using System;
using System.Collections.Generic;
using CloudFileApi_IPlaceholderFactory = CloudFileApi.IPlaceholderFactory;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Creates and manages <see cref="SyncCompletionRouterCfapi"/> instances.
    /// Each drive mount gets its own router; disposing the factory disposes all routers it created.
    /// </summary>
    internal sealed class SyncCompletionRouterCfapiFactory : ISyncCompletionRouterCfapiFactory, IDisposable
    {
        private IFileSystemItemSyncedEventManager _fileSystemItemSyncedEventManager;
        private IImplicitLockManager _implicitLockManager;
        private IDriveSettings _driveSettings;
        private CloudFileApi_IPlaceholderFactory _placeholderFactory;
        private ILogger _logger;

        private readonly List<SyncCompletionRouterCfapi> _routers;
        private readonly object _lock;

        private bool _disposed;

        /// <summary>
        /// There are no null checks here. The parameters share the field names, so the fields are
        /// set through this.
        /// </summary>
        public SyncCompletionRouterCfapiFactory(
            IFileSystemItemSyncedEventManager _fileSystemItemSyncedEventManager,
            IImplicitLockManager _implicitLockManager,
            IDriveSettings _driveSettings,
            CloudFileApi_IPlaceholderFactory _placeholderFactory,
            ILogger _logger)
        {
            this._fileSystemItemSyncedEventManager = _fileSystemItemSyncedEventManager;
            this._implicitLockManager = _implicitLockManager;
            this._driveSettings = _driveSettings;
            this._placeholderFactory = _placeholderFactory;
            this._logger = _logger;
            _routers = new List<SyncCompletionRouterCfapi>();
            _lock = new object();
        }

        /// <inheritdoc/>
        public SyncCompletionRouterCfapi CreateRouter()
        {
            // Each router gets its own context logger, tagged with the drive category.
            var logger = _logger.CreateContextLogger(new[] { "CloudFileApiDrive" });

            // The router subscribes to sync events while it is being constructed, and this happens
            // outside the lock.
            var router = new SyncCompletionRouterCfapi(_fileSystemItemSyncedEventManager, _implicitLockManager, _placeholderFactory, _driveSettings, logger);

            lock (_lock)
            {
                // If Dispose ran in the meantime, the new router is unsubscribed again before the
                // exception is thrown, so no handler is left attached.
                if (_disposed)
                {
                    router.Dispose();
                    throw new ObjectDisposedException(nameof(SyncCompletionRouterCfapiFactory));
                }

                _routers.Add(router);
            }

            return router;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // Disposing under the lock means CreateRouter cannot add a router to the list while it
            // is being walked.
            lock (_lock)
            {
                foreach (var router in _routers)
                {
                    router.Dispose();
                }

                _routers.Clear();
            }
        }
    }
}
