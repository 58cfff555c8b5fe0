/*
 * Opens and removes per-subscription sync stores kept as a single LiteDB file. The file's path is
 * resolved from the options' parent folder, the drive type, the store key and a ".db" extension.
 * CreateStore makes sure the parent folder exists and notes whether the file was already there
 * before opening it. It runs InitStore under the store lock only for a store that did not exist.
 * DeleteStore disposes the store while holding its lock so the file can be removed, and copying
 * from another store is not supported for this engine.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Core.Utils;
using Melvitia.LiteDatabase;
using Microsoft.Extensions.Options;
using SyncEngine;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Melvitia.Core
{
    /// <summary>
    /// Shared by both engine operations classes; each passes its own extension to the same
    /// resolver.
    /// </summary>
    internal static class LiteDbStoreFactoryOperationUtilities
    {
        internal static FilePath GetSyncStoreLocation(string driveType, string storeKey, SyncStoreFactoryOptions options, string extension)
        {
            return SubscriptionStorePathResolver.GetStorePath(options.ParentFolder, driveType, storeKey, extension);
        }
    }

    internal class LiteDbStoreFactoryOperations : ISyncStoreFactoryOperations
    {
        private readonly ILiteDatabaseFactory _databaseFactory;
        private readonly ISyncOperations _syncOperations;
        private readonly ISyncTreeModelFactory _syncTreeModelFactory;
        private readonly ISynchronizationFactory _synchronizationFactory;
        private readonly ILogger _logger;
        private readonly SyncStoreFactoryOptions _options;

        private const string ExtensionLiteDB = ".db";

        /// <summary>
        /// Any null dependency makes Check throw before a field is set; options.Value is read once
        /// here and kept for every later path lookup.
        /// </summary>
        public LiteDbStoreFactoryOperations(IOptions<SyncStoreFactoryOptions> options, ISyncOperations syncOperations, ISyncTreeModelFactory syncTreeModelFactory, ISynchronizationFactory synchronizationFactory, ILogger logger, ILiteDatabaseFactory databaseFactory)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(syncOperations, nameof(syncOperations));
            Check.IsNotNull(syncTreeModelFactory, nameof(syncTreeModelFactory));
            Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(databaseFactory, nameof(databaseFactory));

            _options = options.Value;
            _syncOperations = syncOperations;
            _syncTreeModelFactory = syncTreeModelFactory;
            _synchronizationFactory = synchronizationFactory;
            _logger = logger;
            _databaseFactory = databaseFactory;
        }

        private string GetStoreLocation(string driveType, string storeKey)
        {
            return (string)LiteDbStoreFactoryOperationUtilities.GetSyncStoreLocation(driveType, storeKey, _options, LiteDbStoreFactoryOperations.ExtensionLiteDB);
        }

        public ISyncStore CreateStore(string driveType, Melvitia.FileSystem.Common.Contracts.FileSystemId subscriptionFolderId, string storeKey)
        {
            var storeLocation = this.GetStoreLocation(driveType, storeKey);
            // The folder is created first so the database factory has a place to put the file;
            // CreateDirectory does nothing when the folder is already there.
            Directory.CreateDirectory(new FileInfo(storeLocation).Directory.FullName);
            // Checked before the database is opened, so the result reflects what was on disk
            // before this call.
            bool doInitialSync = !this.StoreExists(driveType, storeKey);

            var syncStore = new SyncStoreLiteDb(_databaseFactory.CreateDirectLiteDatabaseForLocation(storeLocation), subscriptionFolderId.UniqueId, _syncTreeModelFactory, _synchronizationFactory, _logger);

            if (doInitialSync)
            {
                // InitStore works on the locked handle; disposing that handle at the end of the
                // block releases the lock before the store is returned.
                using (var store = syncStore.LockStore(nameof(CreateStore)))
                {
                    _syncOperations.InitStore(store);
                }
            }

            return syncStore;
        }

        public ISyncStore CreateStoreFrom(string driveType, Melvitia.FileSystem.Common.Contracts.FileSystemId subscriptionFolderId, string storeKey, ISyncStore sourceStore)
        {
            // A LiteDB store can never be the target of a copy; copies are only made into the
            // RocksDB engine.
            throw new NotSupportedException();
        }

        public void DeleteStore(string driveType, string storeKey, ISyncStore store)
        {
            // When no file is on disk nothing happens, even if a store instance was passed in, and
            // no exception is raised.
            if (this.StoreExists(driveType, storeKey))
            {
                var storeInfo = store as SyncStoreLiteDb;
                if (storeInfo != null)
                {
                    using (var syncStore = storeInfo.LockStore(nameof(DeleteStore)))
                    {
                        storeInfo.Dispose(); // need to release any DB connection, else the following delete will fail
                        File.Delete(this.GetStoreLocation(driveType, storeKey));
                    }
                }
                else
                {
                    // Reached only when the file exists; a null store also lands here, because
                    // "as" on null yields null.
                    throw new InvalidOperationException("Unexpected store type encountered during deletion; expected SyncStoreLiteDb.");
                }
            }
        }

        public bool StoreExists(string driveType, string storeKey)
        {
            // A store counts as present when the file exists; its contents are not checked.
            return File.Exists(this.GetStoreLocation(driveType, storeKey));
        }
    }
}
