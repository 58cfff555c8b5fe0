using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Represents a menu item within an Tray Menu.
    /// </summary>
    public sealed class CoreTrayMenuItem
    {
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets an application-defined identifier that represents the menu item.
        /// </summary>
        /// <value>The command id.</value>
        public string CommandId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the menu item is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the Execute delegate.
        /// </summary>
        /// <value>Execute handler.</value>
        public Action<IntPtr, string> Execute { get; set; }

        /// <summary>
        /// No Execute handler is set here; it has to be assigned separately before the item can
        /// act.
        /// </summary>
        public CoreTrayMenuItem(string displayName, string commandId, bool enabled)
        {
            DisplayName = displayName;
            CommandId = commandId;
            Enabled = enabled;
        }

        /// <summary>
        /// Copies the display name, command id and enabled state from an IMenuItem; Execute is not
        /// copied.
        /// </summary>
        public CoreTrayMenuItem(IMenuItem item)
        {
            DisplayName = item.DisplayName;
            CommandId = item.CommandId;
            Enabled = item.Enabled;
        }
    }
}
