using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Defines a simple tray menu item used in the
    /// IDataSourceProviderFactory.InitializeTrayMenu( ) method.
    /// </summary>
    [Serializable]
    public struct TrayMenuItem
    {
        /// <summary>
        /// The display name of the tray menu item.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The command to execute when the item is selected.
        /// These commands are initialized on the factory's initialization method.
        /// </summary>
        public string CommandId { get; set; }

        /// <summary>
        /// Dertermines if the item is initially enabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Constructs a new tray menu item with
        /// the given display name, command id, and enabled
        /// state.
        /// </summary>
        public TrayMenuItem( string displayName, string commandId, bool enabled )
        {
            // Copies the three values as given. CommandId should match a command the factory
            // registered during its initialization.
            this.DisplayName = displayName;
            this.CommandId   = commandId;
            this.Enabled     = enabled;
        }
    }
}
