using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.AddIns.Host.Maf.Currency
{
    /// <summary>
    /// Copies a custom tray menu item from the host view.
    /// </summary>
    internal class MenuItem : IMenuItem
    {
        internal MenuItem(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem hostView)
        {
            DisplayName = hostView.DisplayName;
            CommandId = hostView.CommandId;
            Enabled = hostView.Enabled;
        }

        public string DisplayName { get; }

        public string CommandId { get; }

        public bool Enabled { get; }
    }
}
