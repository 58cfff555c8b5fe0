using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Represents workflow launcher settings that use the feature flags.
    /// </summary>
    /// <seealso cref="IScanForUnsyncedItemsWorkflowLauncherSettings" />
    internal sealed class ScanForUnsyncedItemsWorkflowLauncherSettings : IScanForUnsyncedItemsWorkflowLauncherSettings
    {
        private readonly IFeatureFlags _featureFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanForUnsyncedItemsWorkflowLauncherSettings"/> class.
        /// </summary>
        /// <param name="featureFlags">The feature flags.</param>
        public ScanForUnsyncedItemsWorkflowLauncherSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            // The flag is read on each access, so a change to the flag takes effect without
            // rebuilding this object.
            _featureFlags = featureFlags;
        }

        /// <summary>
        /// Gets a value indicating whether use the scanning implementation of the process or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if use scanning; otherwise, <c>false</c> if using recursive.
        /// </value>
        public bool UseScanning => _featureFlags.UseScanning;
    }
}
