using System;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.FeatureCAM;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.FeatureCAM;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddFeatureCAM, true);

    static void AddFeatureCAM(IServiceCollection sc)
    {
        // The provider is written on the add-in framework views, which then take their services from the service collection.
        JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ServiceCollection.SetUseServiceCollection();
        sc.AddSingleton<JALVIREX.AddIns.Contracts.IFileOperationProvider, JALVIREX.AddIns.FileOperationProviders.FeatureCAM.FeatureCAMProvider>();
        sc.AddSingleton<JALVIREX.AddIns.Contracts.IFileOperationProviderConfiguration, FeatureCAMProviderConfiguration>();
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
