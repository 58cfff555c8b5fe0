/*
 * Builds the cloud-updates troubleshooting category for one subscription, announces its incidents
 * through CloudUpdateIncidentsComputed, then returns the category as the single result. The work
 * is synchronous: the path lookup, the category construction and every event handler run on the
 * caller's thread before the already-completed task is returned.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.Drive;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting.CloudUpdates.Reporting;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    internal class CloudUpdatesTroubleshootingSource : ITroubleshootingSource, ICloudUpdatesTroubleshootingReporter
    {
        public CloudUpdatesTroubleshootingSource(IDriveSelector driveSelector, IRemoteToLocalCache remoteToLocalCache)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(remoteToLocalCache, nameof(remoteToLocalCache));

            _driveSelector = driveSelector;
            _remoteToLocalCache = remoteToLocalCache;
        }

        public event EventHandler<CloudUpdateIncidentsCalculatedEventArgs>? CloudUpdateIncidentsComputed;

        public Task<IEnumerable<ITroubleshootingCategory>> ComputeIncidentsAsync(
            ISubscription projectSubscription,
            CancellationToken cancellationToken)
        {
            // The workspace is the drive's WorkspaceLocation joined with the subscription's
            // folder, e.g. C:\Work plus ProjA gives C:\Work\ProjA. The drive found for the
            // subscription's DriveType goes through GetNonNullOrThrow before its Settings are
            // read.
            FolderPath projectWorkspace = new FolderPath(System.IO.Path.Combine(
                (string)_driveSelector
                    .FindDriveByType(projectSubscription.DriveType)
                    .GetNonNullOrThrow("drive")
                    .Settings.WorkspaceLocation,
                (string)projectSubscription.SubscriptionFolderPath));

            // The new category subscribes to the cache in its constructor, so it stays attached
            // until the caller that receives it disposes it.
            CloudUpdatesTroubleshootingCategory category = new CloudUpdatesTroubleshootingCategory(
                _remoteToLocalCache,
                projectSubscription,
                projectWorkspace);

            // The incidents passed on are the category's deferred sequence, not a list, so each
            // handler that enumerates it builds its own wrappers.
            CloudUpdateIncidentsCalculatedEventArgs eventArgs = new CloudUpdateIncidentsCalculatedEventArgs(
                projectSubscription,
                category.Incidents.Cast<ICloudUpdatesTroubleshootingIncident>());

            CloudUpdateIncidentsComputed?.Invoke(
                this,
                eventArgs);

            IEnumerable<ITroubleshootingCategory> results = new CloudUpdatesTroubleshootingCategory[]
            {
                category,
            };

            return Task.FromResult(results);
        }

        private readonly IDriveSelector _driveSelector;
        private readonly IRemoteToLocalCache _remoteToLocalCache;
    }
}
