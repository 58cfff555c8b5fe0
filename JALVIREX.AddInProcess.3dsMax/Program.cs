using System;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders._3dsMax;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess._3dsMax;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, Add3dsMax, true);

    static void Add3dsMax(IServiceCollection sc)
    {
        // The provider is written on the add-in framework views, which then take their services from the service collection.
        JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ServiceCollection.SetUseServiceCollection();
        sc.Add3dsMaxProvider();
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
