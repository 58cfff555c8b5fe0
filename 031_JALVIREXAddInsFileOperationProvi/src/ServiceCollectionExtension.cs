/*
 * Registers the Alias provider in a dependency-injection container. AddAliasProvider first runs
 * the culture setup, then registers the identity singleton, the shared provider services and
 * configuration-based app settings. It then adds the generic file-operation services with the
 * Alias reference and property providers as singletons, and finally the provider configuration.
 */
namespace JALVIREX.AddIns.FileOperationProviders.Alias{
  using JALVIREX.AddIns.FileOperationProviders.Alias.FileReference;
  using Microsoft.Extensions.DependencyInjection;
  using JALVIREX.Common.Utils;
  using JALVIREX.AddIns.FileOperationProviders.Alias.FileProperty;
  using JALVIREX.Providers;
  using JALVIREX.Providers.Contracts;

  using System.Reflection;
  using JALVIREX.Common.Contracts;

  public static class ServiceCollectionExtension
  {
    public static void AddAliasProvider(this IServiceCollection sc, Assembly configurationAssembly)
    {
      sc.AddAliasProviderCommon(configurationAssembly);
      sc.AddAliasFileOperationProvider();
      sc.AddAliasFileOperationProviderConfiguration();
    }

    /// <summary>
    /// AddAliasProvider ignores the returned app settings.
    /// </summary>
    private static IAppSettings AddAliasProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
    {
      AliasFileOperationProviderInitialization.Initialize();
      sc.AddSingleton<IProviderIdentity, AliasProviderIdentity>();
      sc.AddProvidersCommon();

      return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
    }

    public static void AddAliasFileOperationProviderConfiguration(this IServiceCollection sc)
    {
      sc.AddFileOperationProviderConfigurationWithReferenceAndPropertyConfigurations();
    }

    public static void AddAliasFileOperationProvider(this IServiceCollection sc)
    {
      sc.AddFileOperationProviderWithReferenceAndPropertyServices();
      // If the shared services register these interfaces too, these later registrations are what a
      // single GetService call resolves.
      sc.AddSingleton<IFileReferenceProvider, FileReferenceProvider>();
      sc.AddSingleton<IFilePropertyProvider, FilePropertyProvider>();
    }


    }
}
