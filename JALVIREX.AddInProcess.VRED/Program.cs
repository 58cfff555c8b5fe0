using System;
using System.Reflection;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.VRED;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.VRED;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddVRED, true);

    static void AddVRED(IServiceCollection sc)
    {
        sc.AddVREDProvider(Assembly.GetExecutingAssembly());
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
