/*
 * Moves subscriptions whose sync stores are still in LiteDB to RocksDB, one at a time, and reports
 * progress through a MigrationState handed to MigrationStarted subscribers. Any RocksDB store left
 * beside the LiteDB file is removed first. The LiteDB store is then opened and copied into a new
 * RocksDB store, and the LiteDB file is deleted only after the copy succeeds. A failure is logged
 * and counted, the subscription keeps its LiteDB store and the loop moves on. Cancelling through
 * the state stops the loop, and MigrationFinished is raised after the loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;
using SyncEngine;

namespace Melvitia.Core
{
    internal sealed class SyncStoreMigrator : ISyncStoreMigrator
    {
        public event EventHandler<ISyncStoreMigrator.MigrationEventArgs> MigrationStarted;

        public event EventHandler<ISyncStoreMigrator.MigrationFinishedEventArgs> MigrationFinished;

        private readonly ISyncStoreOperationsFactory _syncStoreOperationsFactory;
        private readonly ILogger _logger;

        public SyncStoreMigrator(ISyncStoreOperationsFactory syncStoreOperationsFactory, ISyncOperations syncOperations, ILogger logger)
        {
            Check.IsNotNull(syncStoreOperationsFactory, nameof(syncStoreOperationsFactory));
            Check.IsNotNull(syncOperations, nameof(syncOperations));
            Check.IsNotNull(logger, nameof(logger));

            _syncStoreOperationsFactory = syncStoreOperationsFactory;
            // Log entries from the migrator carry the Migration tags.
            _logger = logger.CreateContextLogger(Tags.Migration);
        }

        public void TryMigrateIfNeeded(IEnumerable<SubscriptionManager.ISubscription> subscriptions)
        {
            // ToArray runs the existence checks once, so Total below matches the set that is
            // processed; subscriptions without a LiteDB file are left out.
            var subscriptionsToMigrate = subscriptions.Where(subscription => _syncStoreOperationsFactory.LiteDbFactoryOperations.StoreExists(subscription.DriveType, subscription.StoreKey)).ToArray();
            // With nothing to migrate, neither event is raised.
            if (!subscriptionsToMigrate.Any())
            {
                return;
            }

            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                // Handed to MigrationState, whose subscribers may call it at any time, including
                // after this block has ended.
                Action cancel = () =>
                {
                    try
                    {
                        cancellationTokenSource.Cancel();
                    }
                    catch (ObjectDisposedException)
                    {
                        // A race condition exists where we dispose of the cancellationTokenSource prior to cancling above
                    }
                };

                var cancellationToken = cancellationTokenSource.Token;

                var migrationState = new MigrationState(subscriptionsToMigrate.Length, cancel);

                // Subscribers get the state before any work starts, so they can watch Attempted
                // and call Cancel.
                MigrationStarted?.Invoke(this, new ISyncStoreMigrator.MigrationEventArgs(migrationState));
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                foreach (var subscription in subscriptionsToMigrate)
                {
                    using (_logger.CreatePerformanceLog($"Attempting to migrate subscription {{name}} from LiteDB to RocksDB", subscription.SubscriptionName))
                    {
                        try
                        {
                            // Cancellation is checked only before each subscription; a migration
                            // already under way runs to its end.
                            cancellationToken.ThrowIfCancellationRequested();

                            CleanupExistingRocksDbDatabaseIfNeeded(subscription);
                            TryMigrate(subscription);
                            migrationState.Succeeded++;
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, "Migration failed: Encountered exception while migrating subscription {name}. Continuing with LiteDB", subscription.SubscriptionName);

                            // A cancellation is logged like a failure but leaves the loop without
                            // counting it. For example, with Total 5 and a cancel during the
                            // second subscription, Attempted ends at 2.
                            if (ex is OperationCanceledException)
                            {
                                break;
                            }

                            migrationState.LastFailure = ex;
                            migrationState.Failed++;
                        }

                        // Succeeded or Failed is updated first, so handlers of
                        // AttemptedCountChanged see matching counts.
                        migrationState.Attempted++;
                    }
                }

                MigrationFinished?.Invoke(this, new ISyncStoreMigrator.MigrationFinishedEventArgs(migrationState, stopwatch.Elapsed.Seconds));
            }
        }

        private void CleanupExistingRocksDbDatabaseIfNeeded(SubscriptionManager.ISubscription subscription)
        {
            // A RocksDB store at the destination would make CreateStoreFrom throw
            // ArgumentException, so it is removed first.
            var existsInRocksDb = _syncStoreOperationsFactory.RocksDbFactoryOperations.StoreExists(subscription.DriveType, subscription.StoreKey);
            if (!existsInRocksDb)
            {
                return;
            }

            _logger.Warning("Detected both a liteDB and a RocksDB database while migrating subscription {name}; deleting RocksDB database and proceeding with migration", subscription.SubscriptionName);
            // Opened only so DeleteStore has an instance to dispose before it removes the
            // directory.
            var tempStore = _syncStoreOperationsFactory.RocksDbFactoryOperations.CreateStore(subscription.DriveType, subscription.FolderId, subscription.StoreKey);
            _syncStoreOperationsFactory.RocksDbFactoryOperations.DeleteStore(subscription.DriveType, subscription.StoreKey, tempStore);
        }

        private void TryMigrate(SubscriptionManager.ISubscription subscription)
        {
            ISyncStore liteDbStore = null;
            ISyncStore rocksDbStore = null;
            try
            {
                // The LiteDB file exists at this point, so CreateStore opens it without running
                // InitStore.
                liteDbStore = _syncStoreOperationsFactory.LiteDbFactoryOperations.CreateStore(subscription.DriveType, subscription.FolderId, subscription.StoreKey);
                rocksDbStore = _syncStoreOperationsFactory.RocksDbFactoryOperations.CreateStoreFrom(subscription.DriveType, subscription.FolderId, subscription.StoreKey, liteDbStore);
            }
            catch
            {
                // The LiteDB store is closed but its file is kept, so the subscription goes on
                // using LiteDB.
                liteDbStore?.Dispose();

                if (rocksDbStore == null)
                {
                    // Any exception comes before rocksDbStore is assigned, so a store is opened at
                    // the destination here only to hand it to DeleteStore.
                    rocksDbStore = _syncStoreOperationsFactory.RocksDbFactoryOperations.CreateStore(subscription.DriveType, subscription.FolderId, subscription.StoreKey);
                }

                _syncStoreOperationsFactory.RocksDbFactoryOperations.DeleteStore(subscription.DriveType, subscription.StoreKey, rocksDbStore);
                // Rethrown so the loop logs it and counts the failure.
                throw;
            }

            // The new store is closed here; the subscription's store is opened again later through
            // the factory.
            rocksDbStore?.Dispose();

            if (liteDbStore != null)
            {
                // The LiteDB file is deleted only after a successful copy; DeleteStore disposes
                // the store before removing it.
                _syncStoreOperationsFactory.LiteDbFactoryOperations.DeleteStore(subscription.DriveType, subscription.StoreKey, liteDbStore);
            }
        }

        /// <summary>
        /// Counters written by the migrator and read by event subscribers; only a change to
        /// Attempted raises an event.
        /// </summary>
        internal sealed class MigrationState : ISyncStoreMigrator.IWriteableMigrationState
        {
            private Action cancel;
            private int _attempted;

            public MigrationState(int total, Action cancel)
            {
                this.cancel = cancel;
                this.Total = total;
            }

            public event EventHandler<EventArgs> AttemptedCountChanged;

            public int Attempted
            {
                get => this._attempted;
                set
                {
                    this._attempted = value;
                    this.AttemptedCountChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            public int Total { get; }

            public int Succeeded { get; set; }

            public int Failed { get; set; }

            public Exception LastFailure { get; set; }

            public void Cancel()
            {
                this.cancel();
            }
        }
    }
}
