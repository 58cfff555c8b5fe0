using System;
using System.Reflection;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.Showcase;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.Showcase;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddShowcase, true);

    static void AddShowcase(IServiceCollection sc)
    {
        sc.AddShowcaseProvider(Assembly.GetExecutingAssembly());
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
