using System;
using System.Reflection;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.PowerInspect;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.PowerInspect;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddPowerInspect, true);

    static void AddPowerInspect(IServiceCollection sc)
    {
        sc.AddPowerInspectProvider(Assembly.GetExecutingAssembly());
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
