/*
 * Entry point of an add-in process: Main hands startup and shutdown waiting to ProviderStartup,
 * passing BuildServiceProvider, which registers the Open XML provider and the MAF provider
 * services.
 */
using Microsoft.Extensions.DependencyInjection;

using JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml;
using JALVIREX.AddInProcess.Common;
using JALVIREX.Providers;
using JALVIREX.Providers.MAF;

using System;
using System.Threading.Tasks;

namespace JALVIREX.AddInProcess.MSOfficeOpenXml
{
    static class Program
    {
        static Task Main(string[] args)
            => ProviderStartup.StartAndWaitForShutdownAsync(args, BuildServiceProvider);

        internal static IServiceProvider BuildServiceProvider(string[] args)
            => ProviderStartup.BuildServiceProvider(args, AddMSOfficeOpenXml, true);

        private static void AddMSOfficeOpenXml(IServiceCollection sc)
        {
            // This add-in's own assembly, passed to the Open XML provider registration.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();

            sc.AddMSOfficeOpenXmlProvider(assembly);
            // The two MAF registrations follow the provider registration.
            sc.AddProvidersMAF();
            sc.AddProviderForLegacyMAFProvider();
        }
    }
}
