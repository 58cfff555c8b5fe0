using System.Collections.Generic;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Interface expressing an item from the MelvitiaConfig.xml file.
    /// </summary>
    internal interface IDataSourceInstance
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the data source definition id.
        /// </summary>
        string DataSourceDefinitionId { get; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether define this instance to load. True means load the instance, false means
        /// to not load the instance.
        /// </summary>
        bool Load { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether determines if this instance should be visible to the user
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether determines if this instance is a fixed drive
        /// </summary>
        bool IsFixedDrive { get; set; }

        /// <summary>
        /// Gets or sets the root item to associate with this instance.
        /// </summary>
        IItem RootItem { get; set; }

        /// <summary>
        /// Gets a the location in the app data directory hierarchy.
        /// </summary>
        string WorkspaceLocation { get; }

        /// <summary>
        /// Gets or sets the last user.
        /// </summary>
        string UserId { get; set; }

        /// <summary>
        /// Gets or sets the external mappings of the instace.
        /// </summary>
        IEnumerable<IMapping> ExternalMappings { get; set; }

        /// <summary>
        /// Gets or sets the provider mappings of the instace.
        /// </summary>
        IEnumerable<IMapping> ProviderMappings { get; set; }

        /// <summary>
        /// Gets or sets the available properties.
        /// </summary>
        IEnumerable<IProperty> AvailableProperties { get; set; }

        /// <summary>
        /// Gets or sets the default active properties.
        /// </summary>
        IEnumerable<IProperty> DefaultActiveProperties { get; set; }

        /// <summary>
        /// Gets or sets the tooltip properties.
        /// </summary>
        IEnumerable<IProperty> TooltipProperties { get; set; }

        /// <summary>
        /// Gets or sets the details panel properties.
        /// </summary>
        IEnumerable<IProperty> DetailsPanelProperties { get; set; }

        /// <summary>
        /// Persists this instance.
        /// </summary>
        void SaveInstance();

        /// <summary>
        /// Persists any secure settings set on this instance.
        /// </summary>
        void SaveSecureSettings();

        /// <summary>
        /// Updates instance cached settings.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <param name="value">The setting value.</param>
        void AddOrUpdateProviderSetting(string key, string value);

        /// <summary>
        /// Gets an instance provider setting.
        /// </summary>
        /// <param name="key">The setting key to get value for.</param>
        string GetProviderSetting(string key);
        
        /// <summary>
        /// Updates instance cached settings.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <param name="encryptedValue">The setting value.</param>
        void AddOrUpdateProviderSecureSetting(string key, string encryptedValue);
        
        /// <summary>
        /// Gets an instance provider setting.
        /// </summary>
        /// <param name="key">The setting key to get value for.</param>
        string GetProviderSecureSetting(string key);
    }
}
