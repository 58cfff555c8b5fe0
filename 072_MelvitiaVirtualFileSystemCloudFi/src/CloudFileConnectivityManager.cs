/*
 * Reports whether cloud syncing is possible, which is true only while the network is available and
 * the sync status provider reports sync as enabled. The constructor reads both conditions and
 * subscribes to the system's network-availability changes and the provider's sync-enabled changes.
 * Either notification re-reads both conditions and raises CanSyncStatusChanged only when the
 * combined result flips. Dispose unsubscribes both handlers.
 */
using System;
using System.Security.Principal;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal sealed class CloudFileConnectivityManager : ICloudFileConnectivityManager, IDisposable
    {
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly ILogger _logger;

        private bool _isNetworkOnline;
        private bool _isOnlineMode;
        private bool _disposed;
        /// <summary>
        /// Guards both flags, so CanSync never pairs one old value with one new value.
        /// </summary>
        private readonly object _lock = new object();

        public CloudFileConnectivityManager(ISyncStatusEnabled syncStatusProvider, ILogger logger)
        {
            _syncStatusEnabled = syncStatusProvider;
            _logger = logger.CreateContextLogger(new[] { nameof(CloudFileConnectivityManager) }, null);
            _isNetworkOnline = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            _isOnlineMode = _syncStatusEnabled.IsSyncEnabled();

            _syncStatusEnabled.SyncEnabledChanged += OnSyncConnectivityChanged;
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        public event EventHandler<CanSyncStatusChangedEventArgs> CanSyncStatusChanged;

        public bool CanSync
        {
            get
            {
                // Combines the two flags; both must be true.
                lock (_lock) return _isNetworkOnline && _isOnlineMode;
            }
        }

        private void OnNetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            UpdateNetworkStatus();
        }

        private void OnSyncConnectivityChanged(object sender, EventArgs e)
        {
            UpdateNetworkStatus();
        }

        /// <summary>
        /// Both triggers share this method, and each call re-reads both conditions instead of
        /// trusting the event arguments.
        /// </summary>
        private void UpdateNetworkStatus()
        {
            bool originalState;
            bool newStatus;
            lock (_lock)
            {
                // Example: with the network offline, turning sync on keeps the combined value
                // false, so no event is raised.
                originalState = _isNetworkOnline && _isOnlineMode;
                _isNetworkOnline = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                _isOnlineMode = _syncStatusEnabled.IsSyncEnabled();
                newStatus = _isNetworkOnline && _isOnlineMode;
            }

            // Logging and raising the event happen after the lock is released, so subscribers run
            // without holding it.
            if (originalState != newStatus)
            {
                _logger.Log(LogType.Info, "Online status changed to {isOnline}", new object[] { newStatus });
                CanSyncStatusChanged?.Invoke(this, new CanSyncStatusChangedEventArgs(newStatus));
            }
        }

        public void Dispose()
        {
            // Later calls do nothing, so the handlers are not removed twice.
            if (_disposed) return;
            _disposed = true;
            _syncStatusEnabled.SyncEnabledChanged -= OnSyncConnectivityChanged;
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }
    }
}
