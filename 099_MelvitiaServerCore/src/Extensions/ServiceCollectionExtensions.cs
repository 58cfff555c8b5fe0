/*
 * Registers the server core's services with a Microsoft dependency injection container, all as
 * singletons, so every resolution from the same container returns one shared instance. Nothing is
 * constructed here; each instance is created when it is first resolved. Call this once per
 * collection, because a second call adds duplicate registrations and single resolves then use the
 * last one.
 */
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.Server.Core.Host;
using Melvitia.Server.Core.Host.Interfaces;

namespace Melvitia.Server.Core.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void RegisterMelvitiaServerCoreDependencies(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<Service.IMelvitiaServicesFactory, Service.MelvitiaServicesFactory>();
            serviceCollection.AddSingleton<Service.IMelvitiaServices, Service.MelvitiaServices>();
            serviceCollection.AddSingleton<Service.IMelvitiaServicesFactorySettings, Service.MelvitiaServicesFactorySettings>();

            // One FacilitiesFactory instance is shared by every consumer of IFacilitiesFactory in
            // the container.
            serviceCollection.AddSingleton<IFacilitiesFactory, FacilitiesFactory>();

            // the following are dependencies used by the MelvitiaServices
            serviceCollection.AddSingleton<IConfigurationSettings, ConfigurationSettingsWrapper>();
            serviceCollection.AddSingleton<INativeMethodHelper, NativeMethodHelper>();
            serviceCollection.AddSingleton<IFileOpener, FileOpener>();
            // Registered as its concrete type only, so consumers must request
            // CreatableDriveNotifier itself rather than an interface.
            serviceCollection.AddSingleton<Providers.CreatableDriveNotifier>();
            serviceCollection.AddSingleton<PendingTasks.IPendingTasksManagerInternal, PendingTasks.PendingTasksManager>();
            serviceCollection.AddSingleton<IConnectivityManagerFactory, ConnectivityManagerFactory>();
            serviceCollection.AddSingleton<IMelvitiaWorkspaceMonitorFactory, MelvitiaWorkspaceMonitorFactory>();
            serviceCollection.AddSingleton<Service.IFileSystemMonitorConfigurationUpdaterFactory, Service.FileSystemMonitorConfigurationUpdaterFactory>();
            serviceCollection.AddSingleton<PendingTasks.IPendingTaskTestWatcherFactory, PendingTasks.PendingTaskTestWatcherFactory>();
            serviceCollection.AddSingleton<Service.IAdminServicesUtilities, Service.AdminServicesUtilitiesWrapper>();
            serviceCollection.AddSingleton<Service.AutomationService.IAutomationServiceHost, Service.AutomationService.AutomationServiceHostWrapper>();
            // IAutomationServer resolves to the entry point, while the implementation below is
            // also registered under its own concrete type, so each can be resolved separately.
            serviceCollection.AddSingleton<DesktopConnector.Automation.Sdk.Server.IAutomationServer, DesktopConnector.Automation.Sdk.Server.AutomationServerEntryPoint>();
            serviceCollection.AddSingleton<DesktopConnector.Automation.Sdk.Server.AutomationServerImplementation>();
        }
    }
}
