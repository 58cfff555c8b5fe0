/*
 * Exposes the two CloudFileApi drive options as live reads of the feature flags, so each property
 * access reflects the current flag value rather than one captured at construction.
 */
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal class CloudFileApiDriveSettings : ICloudFileApiDriveSettings
    {
        private readonly IFeatureFlags _featureFlags;

        public CloudFileApiDriveSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            _featureFlags = featureFlags;
        }

        public bool AllowSyncRootReregistration => _featureFlags.AllowSyncRootReregistration;

        public bool UseScanning => _featureFlags.UseScanning;
    }
}
