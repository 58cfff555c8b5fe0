/*
 * Registers the AutoCAD provider's services in a dependency injection container.
 * AddAutoCADProvider runs three steps in order. The common step initializes culture, registers the
 * identity and shared provider services, and returns app settings read from the configuration
 * assembly. The operation step resolves ObjectDBX with those settings, then registers the
 * reference and property providers. The last step registers the provider configuration.
 */
using System.Reflection;
using Common.ManagedUtils;
using Microsoft.Extensions.DependencyInjection;

using JALVIREX.AddIns.FileOperationProviders.AutoCAD.FileReference;
using JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;
using JALVIREX.Addins.FileServices.AutoCAD;
using JALVIREX.Common.Contracts;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD
{
    public static class ServiceCollectionExtensions
    {
        public static void AddAutoCADProvider(
            this IServiceCollection sc,
            Assembly configurationAssembly
        )
        {
            var appSettings = AddAutoCADProviderCommon(sc, configurationAssembly);

            // A no-op logger is passed, so anything ObjectDBX resolution logs on this path is
            // discarded; callers wanting the messages can call AddAutoCADFileOperationProvider
            // directly with their own logger.
            AddAutoCADFileOperationProvider(
                sc,
                appSettings,
                Autodesk.Common.Logging.NoOpLogger.Instance);

            AddAutoCADFileOperationProviderConfiguration(sc);
        }

        public static IAppSettings AddAutoCADProviderCommon(
            this IServiceCollection sc,
            Assembly configurationAssembly
        )
        {
            // Culture initialization runs before any service is registered.
            AutoCADFileOperationProviderStaticInitialization.Initialize();
            sc.AddSingleton<IProviderIdentity, AutoCADProviderIdentity>();
            sc.AddSingleton<Addins.FileServices.AutoCAD.FileReferencesProviderProperties>();

            sc.AddProvidersCommon();

            return JALVIREX.Common.Utils.AppSettingsServiceCollectionExtensions.GetAndAddConfigurationBasedAppSettings(sc, configurationAssembly);
        }

        public static void AddAutoCADFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddFileOperationProviderConfigurationWithReferenceAndPropertyConfigurations();
        }

        public static void AddAutoCADFileOperationProvider(
            this IServiceCollection sc,
            IAppSettings appSettings,
            Autodesk.Common.Logging.ILogger logger
        )
        {
            // ObjectDBX resolution runs immediately, at registration time, rather than when the
            // container later builds the services.
            Addins.FileServices.Common.DbxUtils.ObjectDbxResolverForCallingAssembly.ResolveObjectDbx(appSettings, logger);

            sc.AddFileOperationProviderWithReferenceAndPropertyServices();
            sc.AddSingleton<AutoCADFileReferenceProvider>();
            sc.AddAutoCADXrefDumperProvider();

            sc.AddSingleton<IAutoCADFileReferenceProviders, AutoCADFileReferenceProviders>();
            // The FOP provider is registered under its concrete type, which
            // AutoCADFileReferenceProviders requests. The IFileReferenceProvider registered here
            // is the composite that chooses between the providers.
            sc.AddSingleton<IFileReferenceProvider, AutoCADCompositeFileReferenceProvider>();

            sc.AddSingleton<IFilePropertyProvider, FileProperty.AutoCADFilePropertyProvider>();

            sc.AddAutoCADFileServices();
        }
    }
}
