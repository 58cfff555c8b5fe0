/*
 * Wraps the raw feature flags. Two boolean flags pass through unchanged, and the subscription
 * limit is replaced by a default when it is missing or below one.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal class ValidatedFeatureFlagsManager : IValidatedFeatureFlags
    {
        private readonly IFeatureFlags _featureFlags;

        private const int DefaultProjectSubscriptionLimit = 80;

        public ValidatedFeatureFlagsManager(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            _featureFlags = featureFlags;
        }

        /// <summary>
        /// The pattern "is &gt;= 1" is false both for null and for values below 1. For example,
        /// null, 0 or -5 all give 80, while 1 or 200 are returned as they are.
        /// </summary>
        public int ProjectSubscriptionLimit => _featureFlags.ProjectSubscriptionLimit is >= 1 ? _featureFlags.ProjectSubscriptionLimit.Value : DefaultProjectSubscriptionLimit;

        public bool EnableProjectSelectionWithSearch => _featureFlags.EnableProjectSelectionWithSearch;

        public bool DragDropCommandsEnabled => _featureFlags.DragDropCommandsEnabled;
    }
}
