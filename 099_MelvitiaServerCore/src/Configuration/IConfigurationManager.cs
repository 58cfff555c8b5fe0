namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Top level interface for accessing configuration.
    /// </summary>
    internal interface IConfigurationManager
    {
        /// <summary>
        /// Gets the read-write Admin configuration manager.
        /// </summary>
        IAdminConfigurationManager Admin { get; }

        /// <summary>
        /// Gets the DataSourceBridge configuration manager.
        /// </summary>
        IDataSourceBridgeConfigurationManager DataSourceBridge { get; }
    }
}
