/*
 * Holds the ordered feature-flag lists for upload, download, save and open operations. It turns an
 * IFeatureFlags set into an analytics custom dimension value by passing it, with the matching
 * list, to the converter field. Save shares the upload list and open shares the download list.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Interfaces;

namespace Melvitia.Server.Core.Utils
{
    public class FeatureFlagsForOperations : IFeatureFlagsForOperations
    {
        private readonly IFeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter;

        // NOTE: This is the ordering the FF value appear in the customerDimension value that we send to CUP and can't be changed.
        private readonly IFeatureFlags.FeatureFlag[] featureFlagsForUpload = new IFeatureFlags.FeatureFlag[] { IFeatureFlags.FeatureFlag.OpenOnOriginal, IFeatureFlags.FeatureFlag.SaveOnOriginal };
        /// <summary>
        /// Lists the same two flags in the same order as the upload list, but as a separate array.
        /// </summary>
        private readonly IFeatureFlags.FeatureFlag[] featureFlagsForDownload = new IFeatureFlags.FeatureFlag[] { IFeatureFlags.FeatureFlag.OpenOnOriginal, IFeatureFlags.FeatureFlag.SaveOnOriginal };

        /// <summary>
        /// The stored array itself is returned, not a copy, so a caller that changes an element
        /// changes the order used by every later Generate call.
        /// </summary>
        public IFeatureFlags.FeatureFlag[] FeatureFlagsForUpload { get { return this.featureFlagsForUpload; } }
        public IFeatureFlags.FeatureFlag[] FeatureFlagsForDownload { get { return this.featureFlagsForDownload; } }
        /// <summary>
        /// Save and open return the upload and download arrays themselves, so their dimension
        /// values use the same flag order as upload and download.
        /// </summary>
        public IFeatureFlags.FeatureFlag[] FeatureFlagsForSave { get { return this.featureFlagsForUpload; } }
        public IFeatureFlags.FeatureFlag[] FeatureFlagsForOpen { get { return this.featureFlagsForDownload; } }

        public string GenerateFeatureFlagsForUpload(IFeatureFlags featureFlags)
        {
            return this.featureFlagToAnalyticsConverter.CreateCustomDimensionValue(featureFlags, this.FeatureFlagsForUpload);
        }

        public string GenerateFeatureFlagsForDownload(IFeatureFlags featureFlags)
        {
            return this.featureFlagToAnalyticsConverter.CreateCustomDimensionValue(featureFlags, this.FeatureFlagsForDownload);
        }

        public string GenerateFeatureFlagsForSave(IFeatureFlags featureFlags)
        {
            return this.featureFlagToAnalyticsConverter.CreateCustomDimensionValue(featureFlags, this.FeatureFlagsForSave);
        }

        public string GenerateFeatureFlagsForOpen(IFeatureFlags featureFlags)
        {
            return this.featureFlagToAnalyticsConverter.CreateCustomDimensionValue(featureFlags, this.FeatureFlagsForOpen);
        }
    }
}
