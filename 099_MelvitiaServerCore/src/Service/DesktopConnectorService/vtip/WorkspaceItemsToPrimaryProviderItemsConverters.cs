/*
 * Routes shell notifications through a converter before they reach the wrapped notifier, so create
 * and update notifications carry primary-provider items instead of workspace items. The converter
 * builds a primary-provider item from the workspace item. It takes that item's provider item from
 * the core item cache when an entry exists, and stores the workspace item's own provider item as
 * WorkspaceItem.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    using System;

    using Melvitia.Server.Core.Providers;
    using Melvitia.Server.Core.Service.ShellIntegration;

    internal class ShellNotifierAdjusterForWorkspaceItems : IShellNotifier
    {
        private readonly IShellNotifier shellNotifier;
        private readonly WorkspaceItemsToPrimaryProviderItemsConverter _converter;

        /// <summary>
        /// Both constructor arguments are required; a null notifier or a null provider throws
        /// ArgumentNullException.
        /// </summary>
        public ShellNotifierAdjusterForWorkspaceItems(IShellNotifier shellNotifier, ICoreProvider primaryProvider)
        {
            this.shellNotifier = shellNotifier ?? throw new ArgumentNullException(nameof(shellNotifier));
            _converter = new WorkspaceItemsToPrimaryProviderItemsConverter(primaryProvider);
        }

        public void SendCreateNotification(CoreItem newItem)
        {
            CoreItem convertedItem = _converter.Convert(newItem);
            this.shellNotifier.SendCreateNotification(convertedItem);
        }

        public void SendUpdateNotification(CoreItem updatedItem)
        {
            CoreItem convertedItem = _converter.Convert(updatedItem);
            this.shellNotifier.SendUpdateNotification(convertedItem);
        }
    }

    internal class WorkspaceItemsToPrimaryProviderItemsConverter
    {
        private readonly ICoreProvider primaryProvider;
        public WorkspaceItemsToPrimaryProviderItemsConverter(ICoreProvider primaryProvider)
        {
            this.primaryProvider = primaryProvider ?? throw new ArgumentNullException(nameof(primaryProvider));
        }

        public CoreItem Convert(CoreItem workspaceItem)
        {
            CoreItem convertedItem = CoreItemFactory.CreateCoreItem(primaryProvider, workspaceItem);

            var existingCacheItem = CoreItemCache.Get(convertedItem);

            // Without a cache entry, ProviderItem is left at its default value.
            convertedItem.ProviderItem = existingCacheItem?.ProviderItem ?? default;
            convertedItem.WorkspaceItem = workspaceItem.ProviderItem;

            return convertedItem;
        }
    }
}
