namespace Melvitia.Connector.Forge.Common
{
    using System;
    using Autodesk.DesktopConnector.DataSources.API.Common;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.FeatureFlags;
    using Melvitia.Connector.Forge.Common.Common.Utils;

    /// <summary>
    /// Holds the feature flags in one process-wide instance; they start as a default FeatureFlags
    /// set until configured.
    /// </summary>
    public class CoreFeatureFlagConfiguration
    {
        private static Lazy<CoreFeatureFlagConfiguration> _lazy = new Lazy<CoreFeatureFlagConfiguration>(() => new CoreFeatureFlagConfiguration());

        public IFeatureFlags Flags { get; private set; } = FeatureFlagUtils.Deserialize(null);

        private CoreFeatureFlagConfiguration()
        {

        }

        /// <summary>
        /// Returns the instance of the CoreFeatureFlagConfiguration object. 
        /// Make sure to configure the feature flags with SetBasedOnExecutionContext
        /// before calling this
        /// </summary>
        public static CoreFeatureFlagConfiguration Instance
        {
            // Reading Flags before SetBasedOnExecutionContext has run returns the default flags,
            // not the ones for the current server.
            get { return _lazy.Value; }
        }

        /// <summary>
        /// Using the ApsServer associated with the current execution
        /// configure the feature flags for the given CoreFeatureFlagConfiguration's Flags Property
        /// </summary>
        public void SetBasedOnExecutionContext(ExecutionContext executionContext)
        {
            this.Flags = executionContext.GetFeatureFlags();
        }
    }
}
