/*
 * Registers the PowerInspect provider in a dependency injection container: first the identity and
 * the common provider services with app settings from the given assembly, then the file operation
 * and file reference services, then their configuration. AddPowerInspectProvider runs the three
 * steps in that order, and each step can also be called alone.
 */
using System.Reflection;

using JALVIREX.AddIns.FileOperationProviders.PowerInspect.FileReference;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileOperationProviders.PowerInspect
{
	public static class ServiceCollectionExtensions
	{
		public static void AddPowerInspectProvider(
			this IServiceCollection sc,
			Assembly configurationAssembly)
		{
			AddPowerInspectProviderCommon(sc, configurationAssembly);
			AddPowerInspectFileOperationProvider(sc);
			AddPowerInspectFileOperationProviderConfiguration(sc);
		}

		public static IAppSettings AddPowerInspectProviderCommon(
			this IServiceCollection sc,
			Assembly configurationAssembly)
		{
			sc.AddSingleton<IProviderIdentity, PowerInspectProviderIdentity>();

			sc.AddProvidersCommon();

			return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
		}

		public static void AddPowerInspectFileOperationProviderConfiguration(
			this IServiceCollection sc)
		{
			sc.AddFileOperationProviderConfiguration();
			sc.AddFileReferenceServiceConfiguration();
		}

		public static void AddPowerInspectFileOperationProvider(
			this IServiceCollection sc)
		{
			sc.AddFileOperationProvider();
			sc.AddFileReferenceService();

			// One shared instance is enough because FileReferenceProvider keeps only the factory
			// and creates a new native reader or updater on each call.
			sc.AddSingleton<IFileReferenceProvider, FileReferenceProvider>();
		}
	}
}
