/*
 * Picks the storage engine for a subscription's sync store and routes creation and deletion to the
 * matching operations object. An existing LiteDB file wins over an existing RocksDB directory, and
 * a subscription with neither gets a new RocksDB store. Deletion checks both engines separately,
 * so both stores are removed when both exist. SyncStoreFactoryOptions supplies the parent folder
 * under which both engines resolve their store paths.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using SyncEngine;

namespace Melvitia.Core
{
    public class SyncStoreFactoryOptions
    {
        public SyncStoreFactoryOptions(string parentFolder)
        {
            // Only null selects the default, a Data folder under the user's local application
            // data; an empty string is kept as given.
            this.ParentFolder = parentFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ExampleVendor", "Desktop Connector", "Data");
        }

        public SyncStoreFactoryOptions() : this(null) { }

        public string ParentFolder { get; }
    }

    internal class SyncStoreFactory : ISyncStoreFactory
    {
        private readonly ISyncStoreOperationsFactory _syncStoreOperationsFactory;

        public SyncStoreFactory(ISyncStoreOperationsFactory syncStoreOperationsFactory)
        {
            Check.IsNotNull(syncStoreOperationsFactory, nameof(syncStoreOperationsFactory));

            _syncStoreOperationsFactory = syncStoreOperationsFactory;
        }

        public ISyncStore CreateSyncStore(string driveType, Melvitia.FileSystem.Common.Contracts.FileSystemId subscriptionFolderId, string storeKey)
        {
            SyncStoreEngineType storeEngine;
            // LiteDB is checked first, so when both stores exist the LiteDB one is opened.
            if (_syncStoreOperationsFactory.LiteDbFactoryOperations.StoreExists(driveType, storeKey))
            {
                storeEngine = SyncStoreEngineType.LiteDb;
            }
            else if (_syncStoreOperationsFactory.RocksDbFactoryOperations.StoreExists(driveType, storeKey))
            {
                storeEngine = SyncStoreEngineType.RocksDB;
            }
            else
            {
                // A subscription with no store on disk always gets a RocksDB store.
                storeEngine = SyncStoreEngineType.RocksDB;
            }

            switch (storeEngine)
            {
                case SyncStoreEngineType.LiteDb:
                {
                    return _syncStoreOperationsFactory.LiteDbFactoryOperations.CreateStore(driveType, subscriptionFolderId, storeKey);
                }
                case SyncStoreEngineType.RocksDB:
                {
                    return _syncStoreOperationsFactory.RocksDbFactoryOperations.CreateStore(driveType, subscriptionFolderId, storeKey);
                }
                // Every branch above assigns one of the two handled values, so this case is a
                // guard only.
                default:
                {
                    throw new InvalidOperationException($"Invalid storage engine {storeEngine}");
                }
            }
        }

        public bool DeleteSyncStore(string driveType, Melvitia.FileSystem.Common.Contracts.FileSystemId subscriptionFolderId, string storeKey, ISyncStore store)
        {
            // The result is true when at least one engine had a store on disk.
            var isDeleted = false;

            if (_syncStoreOperationsFactory.LiteDbFactoryOperations.StoreExists(driveType, storeKey))
            {
                // Without a caller-supplied store, one is opened through CreateStore only so
                // DeleteStore has an instance to dispose.
                var liteDbStore = store ?? _syncStoreOperationsFactory.LiteDbFactoryOperations.CreateStore(driveType, subscriptionFolderId, storeKey);
                _syncStoreOperationsFactory.LiteDbFactoryOperations.DeleteStore(driveType, storeKey, liteDbStore);
                isDeleted = true;
            }

            if (_syncStoreOperationsFactory.RocksDbFactoryOperations.StoreExists(driveType, storeKey))
            {
                // A caller-supplied store is passed on as is, so it must be of the engine type
                // whose store exists on disk, or DeleteStore throws InvalidOperationException.
                var rocksDbStore = store ?? _syncStoreOperationsFactory.RocksDbFactoryOperations.CreateStore(driveType, subscriptionFolderId, storeKey);
                _syncStoreOperationsFactory.RocksDbFactoryOperations.DeleteStore(driveType, storeKey, rocksDbStore);
                isDeleted = true;
            }

            return isDeleted;
        }
    }
}
