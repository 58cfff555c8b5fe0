using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Availability of a feature that a provider supports.
    /// </summary>
    [Serializable]
    public enum FeatureAvailability
    {
        /// <summary>
        /// Hide the feature, both from the provider and the user.
        /// </summary>
        Hidden,

        /// <summary>
        /// Show the feature, but in a disabled state.
        /// </summary>
        Disabled,

        /// <summary>
        /// Make the feature available for use by the user.
        /// </summary>
        Enabled
    }
}
