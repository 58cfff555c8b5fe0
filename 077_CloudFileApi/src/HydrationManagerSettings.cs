/*
 * Supplies the hydration worker count, taken from the feature flag when it is set and at least 1,
 * otherwise the default of 2. For example, a flag of null or 0 yields 2, and a flag of 4 yields 4.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace CloudFileApi
{
    internal class HydrationManagerSettings : IHydrationManagerSettings
    {
        private readonly IFeatureFlags _featureFlags;

        internal static int HydrationManagerWorkerCountDefault => _defaultHydrationManagerWorkerCount;

        // Default number of concurrent workers for hydration.
        private const int _defaultHydrationManagerWorkerCount = 2;

        public HydrationManagerSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            _featureFlags = featureFlags;
        }

        public int GetHydrationManagerWorkerCount()
        {
            if (_featureFlags.HydrationManagerWorkerCount == null || _featureFlags.HydrationManagerWorkerCount < 1)
            {
                return _defaultHydrationManagerWorkerCount;
            }

            return _featureFlags.HydrationManagerWorkerCount.Value;
        }
    }
}
