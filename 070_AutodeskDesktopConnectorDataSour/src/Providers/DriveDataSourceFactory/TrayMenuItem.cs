namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    /// <summary>Represents a custom tray menu item.</summary>
    public class TrayMenuItem
    {
        /// <summary>Initializes a new <see cref="TrayMenuItem" /> instance.</summary>
        /// <param name="displayName">The item display name. May contain ampersand (&amp;) characters to specify access keys.</param>
        /// <param name="commandId">The command identifier to send to the add-in when the user selects this menu option. Only ASCII characters are valid.</param>
        /// <param name="enabled">Indicates whether the menu item should be enabled. A value of true specifies enabled.</param>
        public TrayMenuItem(string displayName, string commandId, bool enabled)
        {
            // No checks are made here. An ASCII-only CommandId and valid ampersand access keys are
            // left to the caller.
            DisplayName = displayName;
            CommandId = commandId;
            Enabled = enabled;
        }

        /// <summary>Initializes a new <see cref="TrayMenuItem" /> instance.</summary>
        /// <param name="displayName">The menu item display name. May contain ampersand (&amp;) characters to specify access keys.</param>
        /// <param name="commandId">The command identifier to send to the factory's code when the user selects this menu option. Only ASCII characters are valid.</param>
        public TrayMenuItem(string displayName, string commandId): this(displayName, commandId, true) { }

        /// <summary>
        /// Fields are passed by position, in the order display name, command id, enabled.
        /// </summary>
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TrayMenuItem ToProviderViews() => new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TrayMenuItem(DisplayName, CommandId, Enabled);

        /// <summary>Gets the menu item display name.</summary>
        /// <value>The name of the menu item to display. May contain ampersand (&amp;) characters to specify access keys.</value>
        public string DisplayName { get; set; }

        /// <summary>Gets the command identifier to send to the add-in when the user selects this menu option.</summary>
        /// <value>The command identifier to send to the factory's code when the user selects this menu option. Only ASCII characters are valid.</value>
        public string CommandId { get; set; }

        /// <summary>Gets a value indicating whether the menu item is enabled. A value of true specifies enabled.</summary>
        /// <value><b>true</b> if the menu item is enabled.</value>
        public bool Enabled { get; set; }
    }
}
