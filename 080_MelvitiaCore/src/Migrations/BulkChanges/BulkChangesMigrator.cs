/*
 * Runs a one-time remediation over the subscribed projects under a root path containing "ACCDocs".
 * For each subscription whose folder the scanner reports over the configured threshold, it
 * archives the project, removes the subscription, cancels its remote subscriber and adds a fresh
 * subscription for the same folders. Whether to run depends on the threshold setting, an
 * in-progress flag held by _state and the last-used version. A MigrationState object carries
 * progress to listeners of MigrationStarted and MigrationFinished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Migrations.BulkChanges
{
    internal sealed class BulkChangesMigrator : IBulkChangesMigrator
    {
        public event EventHandler<IBulkChangesMigrator.MigrationEventArgs> MigrationStarted;
        public event EventHandler<IBulkChangesMigrator.MigrationFinishedEventArgs> MigrationFinished;

        /// <summary>
        /// Progress shared with event listeners. Total and BackupFolderLocation are fixed at
        /// construction. Every set of Attempted or LastFailure raises Changed, but adding to
        /// Migrated raises nothing, so listeners only see new names on the next Attempted or
        /// LastFailure change.
        /// </summary>
        internal sealed class MigrationState : IBulkChangesMigrator.IMigrationState
        {
            private readonly int total;
            private readonly FolderPath backupFolderLocation;

            public MigrationState(int total, FolderPath backupFolderLocation)
            {
                this.total = total;
                this.backupFolderLocation = backupFolderLocation;

                Migrated = new List<string>();
            }

            public int Attempted
            {
                get => _attempted;
                set
                {
                    _attempted = value;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }

            public IList<string> Migrated { get; }
            public int Total => total;

            public FolderPath BackupFolderLocation => backupFolderLocation;

            public Exception? LastFailure
            {
                get => _lastFailure;
                set
                {
                    _lastFailure = value;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }

            private int _attempted;
            private Exception? _lastFailure;

            public event EventHandler<EventArgs>? Changed;
        }

        private readonly IBulkChangesMigratorSettings _settings;
        private readonly IBulkChangesMigratorState _state;
        private readonly IMigrationVersionChecker _versionChecker;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
        private readonly IBulkChangesMigratorScanner _scanner;
        private readonly IBulkChangesMigratorArchiver _archiver;
        private readonly ILogger _logger;

        public BulkChangesMigrator(
            IBulkChangesMigratorSettings settings,
            IBulkChangesMigratorState state,
            IMigrationVersionChecker versionChecker,
            ISubscriptionManager subscriptionManager,
            IRemoteFileSystemResolver remoteFileSystemResolver,
            IBulkChangesMigratorScanner scanner,
            IBulkChangesMigratorArchiver archiver,
            ILogger logger)
        {
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(state, nameof(state));
            Check.IsNotNull(versionChecker, nameof(versionChecker));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(scanner, nameof(scanner));
            Check.IsNotNull(archiver, nameof(archiver));
            Check.IsNotNull(logger, nameof(logger));

            _settings = settings;
            _state = state;
            _versionChecker = versionChecker;
            _subscriptionManager = subscriptionManager;
            _remoteFileSystemResolver = remoteFileSystemResolver;
            _scanner = scanner;
            _archiver = archiver;
            _logger = logger.CreateContextLogger(Tags.Migration);
        }

        /// <summary>
        /// Returns without doing anything unless the root path contains "ACCDocs" (ordinal,
        /// case-sensitive), RequiresMigration is true and at least one subscribed subscription
        /// exists. On success it completes after raising MigrationFinished and calling
        /// FinishMigration. If the loop throws, it never completes.
        /// </summary>
        public async Task MigrateBulkChangesIfNeededAsync(FolderPath rootFolderPath)
        {
            if (!rootFolderPath.Value.Contains("ACCDocs")) { return; }

            if (!RequiresMigration()) { return; }

            var subscriptions = _subscriptionManager.GetAll().Subscribed();
            if (subscriptions.Count == 0)
            {
                return;
            }

            _logger.Log(LogType.Information, "Bulk changes migration needed; starting...");

            // Pairs with FinishMigration at the end, which is only reached when every subscription
            // has been processed without an exception.
            _state.StartMigration();

            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // Total is the subscribed count: with 3 subscriptions, Total is 3 and Attempted climbs
            // to 3 on success.
            var migrationState = new MigrationState(subscriptions.Count, _archiver.ArchiveRoot);
            MigrationStarted?.Invoke(this, new IBulkChangesMigrator.MigrationEventArgs(migrationState));

            try
            {
                foreach (var subscription in subscriptions)
                {
                    var subscriptionFolderPath = System.IO.Path.Combine(rootFolderPath.Value, ((RelativePath)subscription.SubscriptionFolderPath).Value).ToFolderPath();

                    // Only projects the scanner reports over the configured threshold are archived
                    // and resubscribed; the rest are just counted as attempted.
                    if (_scanner.CheckProjectExceedsThreshold(subscriptionFolderPath, _settings.ScanningBulkChangesMigrateThreshold))
                    {
                        _archiver.ArchiveProject(subscriptionFolderPath);

                        // The display name is recorded after archiving succeeds but before the
                        // subscription is removed, so a later failure in this block still leaves
                        // the name in Migrated.
                        migrationState.Migrated.Add(subscription.DisplaySubscriptionName);
                        await _subscriptionManager.RemoveSubscriptionImmediatelyAsync(subscription, CancellationToken.None);
                        var fileExplorer = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType);
                        await fileExplorer.CancelRemoteFileSystemSubscriberAsync(subscription.FolderId);

                        // Immediately resubscribe so that we will attempt to sync and verify that the file system is healthy.
                        var newSubscription = new Subscription(
                            subscription.DriveType,
                            subscription.Folders,
                            SubscriptionState.Initial,
                            null,
                            null,
                            SubscriptionFlags.None);
                        // Passes the single new subscription and an empty SubscriptionUniqueId
                        // array. The new subscription keeps the drive type and folders but starts
                        // in SubscriptionState.Initial with no flags.
                        await _subscriptionManager.ModifySubscriptionsAsync(new[] { newSubscription }, Array.Empty<SubscriptionUniqueId>(), CancellationToken.None);
                    }

                    // Counts every subscription visited, archived or not, and raises Changed
                    // through the property setter.
                    migrationState.Attempted += 1;
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, ex, "Migration failed: Encountered exception while attempting to remediate bulk changes. DC will shut down once the user confirms via the dialog.");
                // Any exception ends the loop at the failing subscription. LastFailure raises
                // Changed, and MigrationFinished still reports the partial counts.
                migrationState.LastFailure = ex;
                // Convert.ToInt32 rounds elapsed seconds to nearest with ties to even: 12.5 s
                // reports 12 and 12.6 s reports 13.
                MigrationFinished?.Invoke(this, new IBulkChangesMigrator.MigrationFinishedEventArgs(migrationState, Convert.ToInt32(stopWatch.Elapsed.TotalSeconds)));
                // Waits forever, so after a failure the method never returns and
                // _state.FinishMigration is not called for this run.
                await Task.Delay(Timeout.Infinite);
                return;
            }

            MigrationFinished?.Invoke(this, new IBulkChangesMigrator.MigrationFinishedEventArgs(migrationState, Convert.ToInt32(stopWatch.Elapsed.TotalSeconds)));

            _state.FinishMigration();

            _logger.Log(LogType.Information, "Bulk changes migration completed.");
        }

        /// <summary>
        /// A threshold of zero or below always returns false. Otherwise an earlier run still marked
        /// in progress forces true, and failing that, only a last-used version below 17.0 triggers
        /// migration.
        /// </summary>
        private bool RequiresMigration()
        {
            if (_settings.ScanningBulkChangesMigrateThreshold <= 0) { return false; }
            if (_state.CheckIfMigrationWasInProgress()) { return true; }
            return _versionChecker.IsLastUsedVersionSmaller(new Version(17, 0));
        }
    }
}
