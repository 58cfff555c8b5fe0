/*
 * Builds the feature-flag string attached to workspace scanner analytics events. It hands the
 * feature-flag source and the array of flags chosen for analytics to the converter, which produces
 * the dimension value.
 */
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    internal class WorkspaceScannerAnalyticsSettings : IWorkspaceScannerAnalyticsSettings
    {
        private readonly IFeatureFlags.FeatureFlag[] _featureFlagsForAnalytics;

        private readonly IFeatureFlags _featureFlags;
        private readonly IFeatureFlagToAnalyticsConverter _featureFlagToAnalyticsConverter;

        public string GetWorkspaceScannerAnalyticsFeatureFlagString()
        {
            return _featureFlagToAnalyticsConverter.CreateCustomDimensionValue(_featureFlags, _featureFlagsForAnalytics);
        }
    }
}
