/*
 * Reads the view-download flag and the permissions sync interval from the feature flags once, when
 * the object is constructed.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.RemoteFileSystem.Common
{
    public sealed class ViewDownloadSettings : IViewDownloadSettings
    {
        private const int FallbackIntervalSeconds = 300;

        public ViewDownloadSettings(IFeatureFlags featureFlags)
        {
            ViewDownloadEnabled = featureFlags.ViewDownload;
            SyncInterval = GetSyncInterval(featureFlags.PermissionsSyncIntervalSeconds);
        }

        public bool ViewDownloadEnabled { get; }

        public TimeSpan SyncInterval { get; }

        private static TimeSpan GetSyncInterval(int? permissionsSyncIntervalSeconds)
        {
            // A missing, zero or negative value falls back to 300 seconds. For example, 0 gives
            // five minutes and 120 gives two minutes.
            if (!permissionsSyncIntervalSeconds.HasValue || permissionsSyncIntervalSeconds <= 0)
            {
                return TimeSpan.FromSeconds(FallbackIntervalSeconds);
            }

            return TimeSpan.FromSeconds(permissionsSyncIntervalSeconds.Value);
        }
    }
}
