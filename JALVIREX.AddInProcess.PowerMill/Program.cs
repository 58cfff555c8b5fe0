using System;
using System.Reflection;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.PowerMill;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.PowerMill;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddPowerMill, true);

    static void AddPowerMill(IServiceCollection sc)
    {
        sc.AddPowerMillProvider(Assembly.GetExecutingAssembly());
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
