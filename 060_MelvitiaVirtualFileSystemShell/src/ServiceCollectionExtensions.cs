/*
 * Registers the shell namespace services in a dependency injection container, binding each
 * interface to its implementation. Most types are scoped, so each scope gets its own instance, for
 * example its own RootFolderCache and so its own cached root folder. The rest are singletons
 * shared by all scopes. DragDropHandler is one of them and depends only on IShellFileOperations,
 * which is a singleton too.
 */
#nullable enable
namespace Melvitia.VirtualFileSystem.Shell
{
    using Melvitia.NamespaceExtension.Contracts;
    using Melvitia.VirtualFileSystem.Shell.Interfaces;
    using Melvitia.VirtualFileSystem.Shell.ShellNotifications;
    using Melvitia.VirtualFileSystem.Shell.ShellProperties;

    using Microsoft.Extensions.DependencyInjection;

    public static class ServiceCollectionExtensions
    {
        public static void AddCBFSShell(this IServiceCollection serviceCollection)
        {
            // Calling this twice adds duplicate registrations; a single resolve then returns the
            // last one added.
            serviceCollection.AddScoped<INseServer, VfsShellServer>();

            serviceCollection.AddScoped<INseUninstaller, ObsarioUninstaller>();
            serviceCollection.AddScoped<IObsarioInitializer, ObsarioInitializer>();
            // ProxyLocationProvider checks its DLL files in its constructor, so resolving it in a
            // scope can throw FileNotFoundException.
            serviceCollection.AddScoped<IProxyLocationProvider, ProxyLocationProvider>();
            serviceCollection.AddScoped<IShellItemFromHostAppProvider, ShellItemFromHostAppProvider>();
            serviceCollection.AddScoped<IShellPropertyMapper, ShellPropertyMapper>();
            serviceCollection.AddScoped<IVfsShellItemFactory, VfsShellItemFactory>();
            serviceCollection.AddScoped<IVfsShellThumbnailFactory, VfsShellThumbnailFactory>();
            serviceCollection.AddScoped<IPropertyValueProvider, PropertyValueProvider>();
            serviceCollection.AddScoped<IVfsItemComparer, VfsItemComparer>();
            serviceCollection.AddScoped<IStatusPropertyValueGenerator, StatusPropertyValueGenerator>();
            serviceCollection.AddScoped<IRootFolderCache, RootFolderCache>();
            serviceCollection.AddScoped<IVfsShellItemCache, VfsShellItemCache>();
            serviceCollection.AddScoped<IHostApplicationEventHandler, HostApplicationEventHandler>();
            serviceCollection.AddScoped<IDiskToNotificationForwarder, DiskToNotificationForwarder>();
            serviceCollection.AddScoped<IVfsShellServerMountLogic, VfsShellServerMountLogic>();
            serviceCollection.AddScoped<IRootedShellNotificationSender, RootedShellNotificationSender>();

            // From here on, each type has one instance for the life of the root provider, shared
            // across every scope.
            serviceCollection.AddSingleton<IShellThumbnailCache, VfsShellThumbnailCache>();
            serviceCollection.AddSingleton<ISfgaoPropertyValueGenerator, SfgaoPropertyValueGenerator>();
            serviceCollection.AddSingleton<INativeShellPropertyReader, NativeShellPropertyReader>();
            serviceCollection.AddSingleton<INativeShellNotificationSender, NativeShellNotificationSender>();
            serviceCollection.AddSingleton<IShellFileOperations, ShellFileOperations>();
            serviceCollection.AddSingleton<IDragDropHandler, DragDropHandler>();
            serviceCollection.AddSingleton<ISearchConfiguration, SearchConfiguration>();
        }
    }
}
