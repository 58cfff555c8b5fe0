using System;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using gRPCDotNetNamedPipesWrapper;
using JALVIREX.Providers.gRPC;
using JALVIREX.Providers.gRPC.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddInProcess.Common
{
    /// <summary>
    /// Start of an add-in process: builds its container from the command line and the provider's
    /// own registrations, serves until the host asks it to stop.
    /// </summary>
    public static class ProviderStartup
    {
        public static async Task StartAndWaitForShutdownAsync(string[] args, Func<string[], IServiceProvider> buildServiceProvider)
        {
            var serviceProvider = buildServiceProvider(args);
            try
            {
                var startup = serviceProvider.GetRequiredService<IProviderStartup>();
                startup.Start();
                await startup.WaitForStop().ConfigureAwait(false);
            }
            finally
            {
                (serviceProvider as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// configureServices adds the provider; the gRPC services registered on top depend on the
        /// contract type the process was activated for. skipUtx tells that the provider needs no
        /// UTX start-up here (the providers that need it run it themselves before this call).
        /// </summary>
        public static IServiceProvider BuildServiceProvider(string[] args, Action<IServiceCollection> configureServices, bool skipUtx, ILogger logger = null)
        {
            var argumentsInfo = CommandLineArgumentsInfo.Parse(args);
            var sc = new ServiceCollection();
            sc.AddSingleton(argumentsInfo);
            sc.AddSingleton<IPipeInfo>(argumentsInfo);
            sc.AddSingleton<ILogger>(logger ?? NoOpLogger.Instance);

            configureServices(sc);

            sc.AddGRPCDotNetNamedPipesWrapper();
            sc.AddProvidersGrpc();
            if (argumentsInfo.ActivatedType.HasFlag(AddInTypeFlags.IFileOperationProvider))
            {
                sc.AddProvidersGrpcFileOperationProvider();
            }
            if (argumentsInfo.ActivatedType.HasFlag(AddInTypeFlags.IFileOperationProviderConfiguration))
            {
                sc.AddProvidersGrpcFileOperationProviderConfiguration();
            }

            sc.AddSingleton<ProviderHost>();
            sc.AddSingleton<IProviderStartup>(sp => sp.GetRequiredService<ProviderHost>());
            sc.AddSingleton<IProviderStopper>(sp => sp.GetRequiredService<ProviderHost>());
            sc.AddSingleton<IProviderEvents>(sp => sp.GetRequiredService<ProviderHost>());
            sc.AddSingleton<IBinderBaseProvider>(sp => sp.GetRequiredService<ProviderHost>());
            sc.AddSingleton<INamedPipeServerProvider>(sp => sp.GetRequiredService<ProviderHost>());
            sc.AddSingleton<ICallbackChannelProvider, CallbackChannelProvider>();

            return sc.BuildServiceProvider();
        }
    }
}
