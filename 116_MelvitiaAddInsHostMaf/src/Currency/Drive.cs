using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.AddIns.Host.Maf.Currency
{
    /// <summary>
    /// Copies a drive from the host view; a drive without a workspace location gets a null one.
    /// </summary>
    internal class Drive : IDrive
    {
        internal Drive(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive hostView)
        {
            DisplayName = hostView.DisplayName;
            UserId = hostView.UserId;
            AvailableProperties = Convert(hostView.AvailableProperties);
            DefaultActivePropertyIds = hostView.DefaultActiveProperties?.Select(p => p.Id).ToArray() ?? new string[0];
            TooltipProperties = Convert(hostView.TooltipProperties);
            DetailsPanelProperties = Convert(hostView.DetailsPanelProperties);
            Settings = hostView.Settings.FromHostViews();
            Hidden = hostView.Hidden;
            WorkspaceLocation = string.IsNullOrEmpty(hostView.WorkspaceLocation.Value) ? null : new FolderPath(hostView.WorkspaceLocation.Value);
            RootId = hostView.RootId;
        }

        public string DisplayName { get; }

        public string UserId { get; }

        public IEnumerable<IPropertyDefinition> AvailableProperties { get; }

        public IEnumerable<string> DefaultActivePropertyIds { get; }

        public IEnumerable<IPropertyDefinition> TooltipProperties { get; }

        public IEnumerable<IPropertyDefinition> DetailsPanelProperties { get; }

        public IEnumerable<KeyValuePair<string, string>> Settings { get; }

        public bool Hidden { get; }

        public FolderPath WorkspaceLocation { get; }

        public string RootId { get; }

        private static IPropertyDefinition[] Convert(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyDefinition[] hostViews)
        {
            return hostViews?.Select(p => (IPropertyDefinition)new PropertyDefinition(p)).ToArray() ?? new IPropertyDefinition[0];
        }
    }
}
