/*
 * Starts the Outlook add-in process. Main passes its arguments and BuildServiceProvider to
 * ProviderStartup, which runs the process until shutdown. AddOutlook fills the service collection
 * with the Outlook provider and the MAF provider services.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

using JALVIREX.AddInProcess.Common;
using JALVIREX.AddIns.FileOperationProviders.Outlook;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.Outlook;

internal static class Program
{
    static Task Main(string[] args) => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        ProviderStartup.BuildServiceProvider(args, AddOutlook, true);
    static void AddOutlook(IServiceCollection sc)
    {
        // The executing assembly is the one holding this Program class, and the Outlook provider
        // is registered against it.
        Assembly thisAssembly = Assembly.GetExecutingAssembly();
        sc.AddOutlookProvider(thisAssembly);
        sc.AddProvidersMAF();
        sc.AddProviderForLegacyMAFProvider();
    }
}
