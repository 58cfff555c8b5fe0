using System;
using System.Reflection;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.OMV;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.OMV;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddOMV, true);

    static void AddOMV(IServiceCollection sc)
    {
        sc.AddOMVProvider(Assembly.GetExecutingAssembly());
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
