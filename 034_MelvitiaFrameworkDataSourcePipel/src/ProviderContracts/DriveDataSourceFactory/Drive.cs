using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Describes a configured drive: its property layout, settings, mappings and workspace
    /// location.
    /// </summary>
    [Serializable]
    public struct Drive
    {
        /// <summary>
        /// Every argument is stored unchanged, except rootId.
        /// </summary>
        public Drive(string displayName, string userId, PropertyDefinitionContract[] availableProperties,
                     PropertyDefinitionContract[] defaultActiveProperties, PropertyDefinitionContract[] tooltipProperties,
                     PropertyDefinitionContract[] detailsPanelProperties, Common.KeyValuePair[] settings,
                     Common.ExternalMapping[] workspaceExternalMappings,
                     Common.ExternalMapping[] workspaceProviderMappings, bool hidden,
                     Common.FolderPath workspaceLocation, string rootId)
        {
            this.DisplayName = displayName;
            this.UserId = userId;
            this.AvailableProperties = availableProperties;
            this.DefaultActiveProperties = defaultActiveProperties;
            this.TooltipProperties = tooltipProperties;
            this.DetailsPanelProperties = detailsPanelProperties;
            this.Settings = settings;
            this.WorkspaceExternalMappings = workspaceExternalMappings;
            this.WorkspaceProviderMappings = workspaceProviderMappings;
            this.Hidden = hidden;
            this.WorkspaceLocation = workspaceLocation;
            // A null rootId becomes String.Empty, so RootId is never null after construction. A
            // struct made with default(Drive) skips this constructor and can still have a null
            // RootId.
            this.RootId = ( rootId == null ) ? String.Empty : rootId;
        }

        /// <summary>
        /// Drive name as given to the constructor.
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// UserId denotes the name that should show up in the Host's UI
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// List of fixed properties that are available for the data source.
        /// </summary>
        public PropertyDefinitionContract[] AvailableProperties
        {
            get;
            set;
        }

        /// <summary>
        /// List of fixed properties that by default should be made active.
        /// </summary>
        public PropertyDefinitionContract[] DefaultActiveProperties
        {
            get;
            set;
        }

        /// <summary>
        /// List of property Id's that should show up as Tooltip page
        /// </summary>
        public PropertyDefinitionContract[] TooltipProperties
        {
            get;
            set;
        }

        /// <summary>
        /// List of property Id's that should show up as Details page
        /// </summary>
        public PropertyDefinitionContract[] DetailsPanelProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the factory settings returned from a configuration operation.
        /// </summary>
        public Common.KeyValuePair[] Settings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Array of ExternalMappings for the Workspace File System.
        /// This data is shared with other data source
        /// providers.  It is recommended that factories return
        /// an empty array unless they have a very good reason for doing
        /// so that they should prevent attempts to void corruption of the data.
        /// </summary>
        public Common.ExternalMapping[] WorkspaceExternalMappings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Array of ProviderMappings only accessible to the
        /// data source provider.  This is protected and only available to the provider instances,
        /// this is where they can create their own mapping.
        /// </summary>
        public Common.ExternalMapping[] WorkspaceProviderMappings
        {
            get;
            set;
        }

        /// <summary>
        /// Stored exactly as passed to the constructor.
        /// </summary>
        public bool Hidden
        {
            get;
            set;
        }

        /// <summary>
        /// Workspace folder for the drive, stored unchanged.
        /// </summary>
        public Common.FolderPath WorkspaceLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Empty rather than null when constructed with a null root id.
        /// </summary>
        public string RootId
        {
            get;
            set;
        }
    }
}
