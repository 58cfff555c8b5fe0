/*
 * Exposes the remote-to-local changes still pending in the shared cache for one subscription as
 * troubleshooting incidents. It also turns the cache's change notifications for that subscription
 * into IncidentsUpdated. The constructor subscribes to the cache, so each instance stays attached
 * until Dispose detaches it, and whoever creates the instance owns that call.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    internal sealed class CloudUpdatesTroubleshootingCategory : ICloudUpdatesTroubleshootingCategory
    {
        internal CloudUpdatesTroubleshootingCategory(
            IRemoteToLocalCache remoteToLocalCache,
            ISubscription subscription,
            FolderPath workspace)
        {
            Check.IsNotNull(remoteToLocalCache, nameof(remoteToLocalCache));
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(workspace, nameof(workspace));

            _remoteToLocalCache = remoteToLocalCache;
            _subscription = subscription;
            Workspace = workspace;

            _remoteToLocalCache.CachedValueChanged += RemoteToLocalCache_CachedValueChanged;
        }

        public event EventHandler? IncidentsUpdated;

        public string Id => "CloudUpdates";

        public string Name => Resources.TroubleshootingCategoryCloudUpdatesName;

        public string Description => Resources.TroubleshootingCategoryCloudUpdatesDescription;

        /// <summary>
        /// Each read of Incidents calls TryGetRemainingChanges anew, and the Select is deferred, so
        /// every enumeration of the returned sequence builds fresh incident wrappers; nothing is
        /// cached here.
        /// </summary>
        public IEnumerable<ITroubleshootingIncident> Incidents =>
            _remoteToLocalCache
                .TryGetRemainingChanges(_subscription)
                .Select(c => new CloudUpdatesTroubleshootingIncident(c));

        public FolderPath Workspace { get; }

        private void RemoteToLocalCache_CachedValueChanged(object? sender, CachedValueChangedEventArgs e)
        {
            // The cache raises one event for all subscriptions, and comparing UniqueId keeps only
            // this category's subscription, so changes in other subscriptions do not raise
            // IncidentsUpdated.
            if (e.Subscription.UniqueId == _subscription.UniqueId)
            {
                IncidentsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            _remoteToLocalCache.CachedValueChanged -= RemoteToLocalCache_CachedValueChanged;
        }

        private readonly IRemoteToLocalCache _remoteToLocalCache;
        private readonly ISubscription _subscription;
    }
}
