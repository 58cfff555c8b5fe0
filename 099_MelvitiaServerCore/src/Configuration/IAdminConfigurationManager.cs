using System.Collections.Generic;
using System;

namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Interface for the configuration manager that is providing read-write access for data source providers
    /// in MELVITIA core.
    /// </summary>
    internal interface IAdminConfigurationManager
    {
        /// <summary>
        /// Gets or sets the path to the directory containing the data source pipeline configurations.
        /// </summary>
        string PipelineDirectory { get; set; }

        /// <summary>
        /// Gets or sets the path to the directory for adding data source pipeline configurations.
        /// </summary>
        string DataSourceProvidersDirectory { get; set; }

        /// <summary>
        /// Returns the list of data source instances, including those that are not configured to be visible.
        /// Note: Even invisible data source instances can be used to upload items using the bridges.
        /// </summary>
        IEnumerable<IDataSourceInstance> AllDataSourceInstances { get; }

        /// <summary>
        /// Creates an in-memory static data source instance.
        /// </summary>
        /// <param name="definitionId">The t2f type.</param>
        /// <param name="name">The name of the instance.</param>
        /// <param name="rootPath">The root path of the instance (only used if workspace root is not defined).</param>
        /// <param name="workspaceLocation">The workspace location name relative to workspace root.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="visible">Indicates whether the instance is enabled and should be presented to users.</param>
        /// <param name="availableProperties">The available properties.</param>
        /// <param name="defaultActiveProperties">The default active properties.</param>
        /// <param name="tooltipProperties">The tooltip properties.</param>
        /// <param name="detailsPanelProperties">The details panel properties.</param>
        /// <param name="settings">The instance settings or null if none.</param>
        /// <param name="externalMappings">The external mappings defining how to resolve synthetic paths.</param>
        /// <param name="providerMappings">The provider mappings for the created instance.</param>
        /// <param name="serialize">Indicates whether the instance should be serialized.</param>
        /// <param name="updateIfWorkspaceExists">Indicates whether the instance should be updated if an instance with same workspace already exists.</param>
        /// <param name="isWorkspaceInstance">Indicates whether the instance is a workspace instance.</param>
        IDataSourceInstance CreateStaticDataSourceInstance(Guid definitionId, string name, string rootPath, string workspaceLocation, string userId, bool visible, IEnumerable<IProperty> availableProperties, IEnumerable<IProperty> defaultActiveProperties, IEnumerable<IProperty> tooltipProperties, IEnumerable<IProperty> detailsPanelProperties, IEnumerable<KeyValuePair<string, string>> settings, IEnumerable<IMapping> externalMappings, IEnumerable<IMapping> providerMappings, bool serialize, bool updateIfWorkspaceExists, bool isWorkspaceInstance);

        /// <summary>
        /// Deletes the specified data source instance.
        /// </summary>
        /// <param name="instanceToDelete">The data source instance to delete.</param>
        void DeleteDataSourceInstance(IDataSourceInstance instanceToDelete);
    }
}
