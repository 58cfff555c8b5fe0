using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Server.Core.Interfaces
{
    /// <summary>
    /// Feature flags for Server Core Operations 
    /// </summary>
    public interface IFeatureFlagsForOperations
    {
        /// <summary>
        /// Gets the flags for save operations.
        /// </summary>
        IFeatureFlags.FeatureFlag[] FeatureFlagsForSave { get; }

        /// <summary>
        /// Gets the flags for upload operations.
        /// </summary>
        IFeatureFlags.FeatureFlag[] FeatureFlagsForUpload { get; }

        /// <summary>
        /// Gets the flags for download operations.
        /// </summary>
        IFeatureFlags.FeatureFlag[] FeatureFlagsForDownload { get; }

        /// <summary>
        /// Gets the flags for open operations.
        /// </summary>
        IFeatureFlags.FeatureFlag[] FeatureFlagsForOpen { get; }

        /// <summary>
        /// Generates the feature flags as a string for the save operation which can be logged to the context.
        /// </summary>
        /// <param name="featureFlags">The feature flags.</param>
        /// <returns>The feature flags as a string.</returns>
        string GenerateFeatureFlagsForSave(IFeatureFlags featureFlags);

        /// <summary>
        /// Generates the feature flags as a string for the upload operation which can be logged to the context.
        /// </summary>
        /// <param name="featureFlags">The feature flags.</param>
        /// <returns>The feature flags as a string.</returns>
        string GenerateFeatureFlagsForUpload(IFeatureFlags featureFlags);

        /// <summary>
        /// Generates the feature flags as a string for the download operation which can be logged to the context.
        /// </summary>
        /// <param name="featureFlags">The feature flags.</param>
        /// <returns>The feature flags as a string.</returns>
        string GenerateFeatureFlagsForDownload(IFeatureFlags featureFlags);

        /// <summary>
        /// Generates the feature flags as a string for the open operation which can be logged to the context.
        /// </summary>
        /// <param name="featureFlags">The feature flags.</param>
        /// <returns>The feature flags as a string.</returns>
        string GenerateFeatureFlagsForOpen(IFeatureFlags featureFlags);
    }
}
