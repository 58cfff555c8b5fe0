/*
 * Hosts a SolidWorks provider as its own process. Main passes its args and the
 * BuildServiceProvider callback to the shared startup helper and returns the resulting task.
 * BuildServiceProvider hands the container setup to that helper with AddSolidWorks, which
 * registers the SolidWorks provider and the MAF and legacy MAF provider services.
 */
using JALVIREX.AddInProcess.Common;

namespace JALVIREX.AddInProcess.SolidWorks;

using System;
using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.SolidWorks;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;

static class Program
{
    // ---------------------------------------------------------------------
    // Main: Blocks until we're asked to shutdown
    // ---------------------------------------------------------------------
    static Task Main(string[] args)
    {
        return ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);
    }


    // ---------------------------------------------------------------------
    // BuildServiceProvider: configure and build the root DI container
    // ---------------------------------------------------------------------
    internal static IServiceProvider BuildServiceProvider(string[] args)
    {
        return ProviderStartup.BuildServiceProvider(args, AddSolidWorks, true);
    }


    private static void AddSolidWorks(IServiceCollection sc)
    {
        // GetExecutingAssembly returns the assembly holding this Program class, so the SolidWorks
        // registration is given this host's own assembly.
        var thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        sc.AddSolidWorksProvider(thisAssembly);
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
