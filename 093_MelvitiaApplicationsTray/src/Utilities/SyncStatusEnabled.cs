/*
 * Decides whether syncing may run and, if not, why, and raises one change event whenever any of
 * its inputs may have changed. The constructor subscribes to connectivity, migration and login
 * change events and forwards each one to SyncEnabledChanged. Dispose removes those same three
 * subscriptions; until it runs, the reporters keep this object reachable. GetSyncStatus works out
 * the state anew on each call, so subscribers should call it again after the event rather than
 * rely on the event arguments.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Migrations.CWMigration;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class SyncStatusEnabled : ISyncStatusEnabled, IDisposable
    {
        private readonly IConnectivityReporter _connectivityReporter;
        private readonly ICWMigrationReporter _migrationReporter;
        private readonly IFeatureFlags _featureFlags;
        private readonly ILoginManager _loginManager;

        public event EventHandler<EventArgs> SyncEnabledChanged;

        public SyncStatusEnabled(IConnectivityReporter connectivityReporter, ICWMigrationReporter migrationReporter, IFeatureFlags featureFlags, ILoginManager loginManager)
        {
            Check.IsNotNull(connectivityReporter, nameof(connectivityReporter));
            Check.IsNotNull(migrationReporter, nameof(migrationReporter));
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(loginManager, nameof(loginManager));

            _connectivityReporter = connectivityReporter;
            _migrationReporter = migrationReporter;
            _featureFlags = featureFlags;
            _loginManager = loginManager;
            _connectivityReporter.ConnectivityStateChanged += ConnectivityStateChangedHandler;
            _migrationReporter.MigrationStatusChanged += MigrationStatusChangedHandler;
            _loginManager.LoginStatusChanged += LoginStatusChangedHandler;
        }

        public SyncStatusReason GetSyncStatus()
        {
            // The checks run in a fixed order and the first one that fails decides the result. For
            // example, a user who is logged out and also offline gets NotAuthenticated, not
            // Offline.
            if (!_loginManager.IsAuthenticated())
            {
                return SyncStatusReason.NotAuthenticated;
            }

            if (!_connectivityReporter.IsOnline())
            {
                return SyncStatusReason.Offline;
            }

            // An unfinished migration blocks sync only while EnableProjectSelectionWithSearch is
            // on. With that flag off, the same state yields SyncEnabled.
            if (_featureFlags.EnableProjectSelectionWithSearch && !_migrationReporter.IsMigrationFinished())
            {
                return SyncStatusReason.MigrationNotFinished;
            }

            return SyncStatusReason.SyncEnabled;
        }

        public bool IsSyncEnabled()
        {
            return GetSyncStatus() == SyncStatusReason.SyncEnabled;
        }

        private void ConnectivityStateChangedHandler(object sender, ConnectivityStateChangedEventArgs e)
        {
            SyncEnabledChanged?.Invoke(this, e);
        }

        private void MigrationStatusChangedHandler(object sender, CWMigrationStatusChangedEventArgs e)
        {
            SyncEnabledChanged?.Invoke(this, e);
        }

        private void LoginStatusChangedHandler(object sender, bool isLoggedIn)
        {
            // The login bool is dropped and EventArgs.Empty is sent instead, so listeners cannot
            // tell a login from a logout by the event alone.
            SyncEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            _connectivityReporter.ConnectivityStateChanged -= ConnectivityStateChangedHandler;
            _migrationReporter.MigrationStatusChanged -= MigrationStatusChangedHandler;
            _loginManager.LoginStatusChanged -= LoginStatusChangedHandler;
        }
    }
}
