/*
 * Builds CoreItem instances stamped with a provider's Id, Name and configured workspace location.
 * One overload starts from a provider Item, the other rebases an existing CoreItem onto the given
 * provider. Both read the workspace location from the provider's configuration instance through
 * the same helper.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Providers
{
    internal static class CoreItemFactory
    {
        public static CoreItem CreateCoreItem(ICoreProvider coreProvider, Item providerItem)
        {
            string workspaceLocation = GetWorkspaceLocation(coreProvider);
            return new CoreItem(providerItem, coreProvider.Id, coreProvider.Name, workspaceLocation);
        }

        public static CoreItem CreateCoreItem(ICoreProvider coreProvider, CoreItem originalItem)
        {
            string workspaceLocation = GetWorkspaceLocation(coreProvider);
            return new CoreItem(originalItem, coreProvider.Id, coreProvider.Name, workspaceLocation);
        }

        private static string GetWorkspaceLocation(ICoreProvider coreProvider)
        {
            return coreProvider.ConfigurationInstance.WorkspaceLocation;
        }
    }
}
