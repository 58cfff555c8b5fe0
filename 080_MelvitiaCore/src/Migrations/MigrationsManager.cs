/*
 * Runs the registered subscription migrators once, in the background, when the first sync starts.
 * Each migrator is filtered by its stored status and optional target version, then applied to
 * every subscription in turn. Its status is then saved as NotRequired, Failed or Pending depending
 * on the outcome. Logging out cancels the run through a shared CancellationTokenSource that exists
 * only while migrations run, and once they finish both event handlers are detached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Migrations;

internal sealed class MigrationsManager : IMigrationsManager, IDisposable
{
    private readonly ILogger _logger;
    private readonly IEnumerable<ISubscriptionsMigrator> _migrators;
    private readonly IAuthenticator _authenticator;
    private readonly ISyncManager _syncManager;
    private readonly IMigrationVersionChecker _versionChecker;

     /// <summary>
     /// Null until the background run starts and again after it ends; the login handler may see it
     /// null, hence the null-conditional cancel.
     /// </summary>
     internal CancellationTokenSource _cancellationTokenSource;

    public MigrationsManager(
        ILogger logger,
        ISyncManager syncManager,
        IAuthenticator authenticator,
        IMigrationVersionChecker versionChecker,
        IEnumerable<ISubscriptionsMigrator> migrators)
    {
        _logger = logger?.CreateContextLogger(Tags.Migration) ?? throw new ArgumentNullException(nameof(logger));
        _syncManager = syncManager ?? throw new ArgumentNullException(nameof(syncManager));
        _authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
        _versionChecker = versionChecker ?? throw new ArgumentNullException(nameof(versionChecker));
        _migrators = migrators ?? throw new ArgumentNullException(nameof(migrators));

        _syncManager.SyncStarted += OnSyncStarted;
        _authenticator.LoginStatusChanged += OnLoginStatusChanged;
    }

    /// <summary>
    /// Pending always runs again; Unknown runs only if any version condition holds; every other
    /// status never runs.
    /// </summary>
    public bool IsMigrationRequired(IMigrationConfiguration configuration)
    {
        // Only version-based configurations are compared, and they pass when the last used version
        // is below the target; any other configuration passes outright.
        bool VersionMeetsMigrationCriteria()
        {
            if (configuration.IsVersionBasedMigration)
            {
                _logger.Trace("Target version: {0} for migrator {1}",
                    configuration.TargetVersion.ToString(),
                    configuration.GetType().Name);

                return _versionChecker.IsLastUsedVersionSmaller(configuration.TargetVersion);
            }
            return true;
        }

        if (configuration.MigrationStatus == MigrationStatus.Pending)
        {
            return true;
        }

        if (configuration.MigrationStatus == MigrationStatus.Unknown)
        {
            return VersionMeetsMigrationCriteria();
        }

        return false;
    }

    internal void OnLoginStatusChanged(object sender, EventArgs e)
    {
        try
        {
            if (!_authenticator.IsAuthenticated())
            {
                // Only a logout cancels. The running migrator notices at its next subscription,
                // because the token is checked between subscriptions and is not passed to
                // TryMigrateAsync.
                _cancellationTokenSource?.Cancel();
            }
        }
        catch (ObjectDisposedException) { } // In the case where the cancellation token source gets disposed by the migration thread and the mutex just got released causing a login status change
    }

    private void OnSyncStarted(IEnumerable<ISubscriptionInfo> subscriptionInfos)
    {
        // The handler detaches itself first, so later SyncStarted events never start a second run.
        _syncManager.SyncStarted -= OnSyncStarted; // Run only at first startup
        Task.Run(async () =>
        {
            _cancellationTokenSource = new CancellationTokenSource();

            // The filter is lazy, so IsMigrationRequired and CanMigrate run for each migrator only
            // when RunMigrationsAsync reaches it.
            var specificMigrators = _migrators.Where((m) => IsMigrationRequired(m.Configuration) && m.CanMigrate());

            try
            {
                await RunMigrationsAsync(
                    specificMigrators,
                    subscriptionInfos,
                    _cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                // Any exception other than cancellation or MigrationFailedException ends the whole
                // run here. The current migrator stays Pending and the remaining migrators are not
                // run.
                _logger.Error(ex, "There was an error while trying to run migrations");
            }
            finally
            {
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
                // Detached after the run, so a later logout no longer reaches the token source
                // once it is disposed and null.
                _authenticator.LoginStatusChanged -= OnLoginStatusChanged;
            }
        });
    }

    internal async Task RunMigrationsAsync(IEnumerable<ISubscriptionsMigrator> migrators, IEnumerable<ISubscriptionInfo> subscriptionInfos, CancellationToken ct)
    {
        var subscriptions = subscriptionInfos.ToList();
        foreach (var migrator in migrators)
        {
            var config = migrator.Configuration;

            // Marked Pending up front, so a skip, a cancellation or an unexpected exception leaves
            // it Pending, which IsMigrationRequired always reruns.
            migrator.SetMigrationStatus(MigrationStatus.Pending);

            if (config.RequiresAuthenticated && !_authenticator.IsAuthenticated())
            {
                _logger.Trace("Migration requires authenticated state. Skipping migrator {0}",
                    migrator.GetType().Name);
                continue;
            }

            try
            {
                var migratedCount = await MigrateSubscriptionsAsync(migrator, config, subscriptions, ct);

                // Example: with 5 subscriptions and 4 migrated the status is Failed; an empty
                // subscription list gives 0 == 0 and NotRequired.
                var finalStatus = migratedCount == subscriptions.Count
                    ? MigrationStatus.NotRequired
                    : MigrationStatus.Failed;

                migrator.SetMigrationStatus(finalStatus);
            }
            catch (OperationCanceledException ex)
            {
                migrator.SetMigrationStatus(MigrationStatus.Pending); // Migration should restart from the beginning
                _logger.Error(ex, "Migration was cancelled for migrator {0} as user is no more authenticated",
                    migrator.GetType().Name);
            }
        }
    }

    private async Task<int> MigrateSubscriptionsAsync(ISubscriptionsMigrator migrator, IMigrationConfiguration config, List<ISubscriptionInfo> subscriptions, CancellationToken ct)
    {
        var migratedCount = 0;

        foreach (var subscription in subscriptions)
        {
            if (config.RequiresAuthenticated && !_authenticator.IsAuthenticated())
            {
                // Throws only if the token was already cancelled; if the logout event has not
                // fired yet, the loop carries on.
                ct.ThrowIfCancellationRequested();
            }

            try
            {
                await migrator.TryMigrateAsync(subscription);
                migratedCount++;
            }
            catch (MigrationFailedException ex)
            {
                _logger.Error(ex,
                    "Migration failed for subscription {0} using migrator {1}",
                    subscription.Subscription.SubscriptionName,
                    migrator.GetType().Name);
            }
        }

        return migratedCount;
    }

    public void Dispose()
    {
        // Detaches both handlers for the case where no sync ever started or the run is still
        // going.
        _syncManager.SyncStarted -= OnSyncStarted;
        _authenticator.LoginStatusChanged -= OnLoginStatusChanged;
    }
}
