/*
 * Opens, fills and removes per-subscription sync stores kept as RocksDB directories, whose paths
 * come from the same resolver as LiteDB with a "-rocks-db" suffix. When an already existing store
 * fails to open with a StorageException, CreateStore deletes its directory and opens it once more
 * as a new store. It also reinitializes a store that opens but reports that it is not fully
 * initialized. CreateStoreFrom copies a source store into a new store under both locks and deletes
 * the partial result on any failure. DeleteStore disposes the store, removes the directory and
 * drops the path from the shared state cache.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Core.Utils;
using Microsoft.Extensions.Options;
using SyncEngine;
using Directory = System.IO.Directory;

namespace Melvitia.Core
{
    internal class RocksDbStoreFactoryOperations : ISyncStoreFactoryOperations
    {
        private readonly ISyncOperations _syncOperations;
        private readonly SyncStoreFactoryOptions _options;
        private readonly ISyncStoreStateCache _syncStoreStateCache;
        private readonly ILogger _logger;
        private readonly IRocksDbStoreAnalyticsRecorder _analyticsRecorder;

        private const string ExtensionRocksDB = "-rocks-db";

        public RocksDbStoreFactoryOperations(IOptions<SyncStoreFactoryOptions> options, ISyncOperations syncOperations, ISyncStoreStateCache syncStoreStateCache, ILogger logger, IRocksDbStoreAnalyticsRecorder analyticsRecorder)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(syncOperations, nameof(syncOperations));
            Check.IsNotNull(syncStoreStateCache, nameof(syncStoreStateCache));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(analyticsRecorder, nameof(analyticsRecorder));

            _options = options.Value;
            _syncOperations = syncOperations;
            _syncStoreStateCache = syncStoreStateCache;
            // Log entries from this class carry its name as context.
            _logger = logger.CreateContextLogger(new[] { nameof(RocksDbStoreFactoryOperations) });
            _analyticsRecorder = analyticsRecorder;
        }

        private string GetStoreLocation(string driveType, string storeKey)
        {
            return (string)LiteDbStoreFactoryOperationUtilities.GetSyncStoreLocation(driveType, storeKey, _options, RocksDbStoreFactoryOperations.ExtensionRocksDB);
        }

        public ISyncStore CreateStore(string driveType, Melvitia.FileSystem.Common.Contracts.FileSystemId subscriptionFolderId, string storeKey)
        {
            // Decided before the store is opened, so it describes the disk state before this call.
            var doInitialSync = !this.StoreExists(driveType, storeKey);

            var storeLocation = this.GetStoreLocation(driveType, storeKey);
            SyncStoreRocksDb syncStore;
            try
            {
                syncStore = new SyncStoreRocksDb(storeLocation, subscriptionFolderId.UniqueId, _syncStoreStateCache, _logger);
            }
            catch (Melvitia.Common.Contracts.Storage.StorageException ex) when (!doInitialSync)
            {
                _logger.Warning(ex, "RocksDB store failed to open, deleting corrupted store and retrying. Path={path}", storeLocation);
                _analyticsRecorder.RecordCorruptionRecovery(driveType, ex);

                if (Directory.Exists(storeLocation))
                {
                    // Removes the whole store directory. The second construction below is not
                    // guarded, so a failure there propagates to the caller.
                    Directory.Delete(storeLocation, true);
                }

                // The retry starts from an empty store, so it must be initialized below.
                doInitialSync = true;
                syncStore = new SyncStoreRocksDb(storeLocation, subscriptionFolderId.UniqueId, _syncStoreStateCache, _logger);
            }

            // If the store exists on disk but is missing critical metadata keys,
            // force re-initialization so InitStore can run.
            if (!doInitialSync && !syncStore.IsFullyInitialized())
            {
                _logger.Warning("RocksDB store at {storeLocation} exists on disk but is missing required metadata keys — reinitializing. This likely indicates a previous crash during store initialization.", storeLocation);
                doInitialSync = true;
            }

            if (doInitialSync)
            {
                using (var store = syncStore.LockStore(nameof(CreateStore)))
                {
                    _syncOperations.InitStore(store);
                }
            }

            return syncStore;
        }

        public ISyncStore CreateStoreFrom(string driveType, Melvitia.FileSystem.Common.Contracts.FileSystemId subscriptionFolderId, string storeKey, ISyncStore sourceStore)
        {
            // The destination must be empty; an existing store there is never overwritten.
            if (this.StoreExists(driveType, storeKey))
            {
                throw new ArgumentException("Cannot create a store from source; a store already exists at the destination location");
            }

            var store = new SyncStoreRocksDb(this.GetStoreLocation(driveType, storeKey), subscriptionFolderId.UniqueId, _syncStoreStateCache, _logger);
            try
            {
                // The source lock is taken before the destination lock, and both are released in
                // reverse order before the new store is returned.
                using (var oldStore = sourceStore.LockStore(nameof(CreateStoreFrom)))
                using (var newStore = store.LockStore(nameof(CreateStoreFrom)))
                {
                    _syncOperations.InitStoreFrom(oldStore, newStore);

                    return store;
                }
            }
            catch
            {
                // Any failure, including one while taking a lock, removes the new store's
                // directory through DeleteStore; "throw;" then rethrows the original exception
                // with its stack trace.
                this.DeleteStore(driveType, storeKey, store);
                throw;
            }
        }

        public void DeleteStore(string driveType, string storeKey, ISyncStore store)
        {
            if (this.StoreExists(driveType, storeKey))
            {
                var storeInfo = store as SyncStoreRocksDb;
                if (storeInfo != null)
                {
                    // Unlike the LiteDB variant, no store lock is taken here; the store is
                    // disposed directly before its directory is removed.
                    storeInfo.Dispose();

                    var storeLocation = this.GetStoreLocation(driveType, storeKey);
                    Directory.Delete(storeLocation, recursive: true);
                    // The cache entry is keyed by the store path, so no entry remains for a store
                    // that is gone.
                    _syncStoreStateCache.RemoveKey(storeLocation);
                }
                else
                {
                    throw new InvalidOperationException("Unexpected store type encountered during deletion; expected SyncStoreRocksDb.");
                }
            }
        }

        public bool StoreExists(string driveType, string storeKey)
        {
            // Presence of the directory is enough here, even if metadata is missing, which is why
            // CreateStore also asks IsFullyInitialized.
            return Directory.Exists(this.GetStoreLocation(driveType, storeKey));
        }
    }
}
