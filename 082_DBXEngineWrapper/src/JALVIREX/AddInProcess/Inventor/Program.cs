/*
 * Starts the Inventor add-in host process. It builds a logger from the command-line arguments and
 * registers crash handlers. It then runs early UTX initialization and hands control to
 * ProviderStartup, which builds the service container and waits for shutdown. If logger creation
 * fails, a no-op logger is used instead; if UTX initialization fails, the error is logged and
 * rethrown. The _serilogDisposed flag is shared by the crash-handler callback and the ProcessExit
 * handler, so Serilog is disposed on exit only if the callback has not already set it.
 */
using System.Collections.Generic;
using Autodesk.Common.Logging;
using JALVIREX.AddInProcess.Common;
using JALVIREX.AddInProcess.Common.Logging;
using JALVIREX.AddIns.FileOperationProviders.Inventor;
using JALVIREX.Common.Contracts;
using FRMWrapperUtils;
using Microsoft.Extensions.DependencyInjection;
using Serilog.Events;
using DBXEngineWrapper;
using Common.ManagedUtils;
using FBPWrapper;
using FBPWrapper.Contracts;
using JALVIREX.Providers.MAF;

namespace JALVIREX.AddInProcess.Inventor;

internal static class Program
{
    private const string ProcessName = "Inventor";
    /// <summary>
    /// Starts at 0 and becomes 1 once either path claims Serilog disposal; Interlocked keeps the
    /// check-and-set atomic.
    /// </summary>
    private static int _serilogDisposed;

    static async Task Main(string[] args)
    {
        // Bootstrap: create logger from args BEFORE everything else
        ILogger logger;
        IDisposable? serilogInstance;
        try
        {
            var logLevel = AddInProcessLoggerFactory.ParseLogLevel(args);
            (logger, serilogInstance) = AddInProcessLoggerFactory.Create(ProcessName, logLevel);
        }
        catch (Exception)
        {
            // Serilog/logger initialization failed: fall back to no-op logger.
            logger = NoOpLogger.Instance;
            serilogInstance = null;
        }
        // Runs after the try/catch, so it works with either the real logger or the no-op fallback;
        // serilogInstance may be null here.
        AddInProcessLoggerFactory.RegisterCrashHandlers(logger, serilogInstance, onSerilogDisposed: () => Interlocked.Exchange(ref _serilogDisposed, 1));

        logger.Log(LogType.Info, "AddInProcess starting. Args: {Args}", string.Join(" ", args));

        // Early UTX/ATL initialization — Inventor requires this BEFORE DI container
        IDisposable _utxInitializer;
        try
        {
            _utxInitializer = FRMWrapperUtils.ServiceCollectionExtensions.InitializeUtxEarly();
            logger.Log(LogType.Info, "UTX initialization succeeded");
        }
        catch (Exception ex)
        {
            logger.Log(LogType.Error, (IEnumerable<string>?)null, (IEnumerable<KeyValuePair<string, string>>?)null, ex, "Critical: Early UTX initialization failed");
            // Rethrowing ends Main before the exit handler is attached and before provider startup
            // runs.
            throw;
        }

        AppDomain.CurrentDomain.ProcessExit += (_, _) =>
        {
            logger.Log(LogType.Info, "AddInProcess exiting");
            try
            {
                _utxInitializer?.Dispose();
            }
            finally
            {
                // Exchange returns the previous value: 0 means Serilog has not been claimed, so it
                // is disposed here; 1 means the crash-handler callback already claimed it.
                if (Interlocked.Exchange(ref _serilogDisposed, 1) == 0)
                    serilogInstance?.Dispose();
            }
        };

        // The lambda passes the bootstrap logger into service registration, so registration
        // messages go through the same logger.
        await ProviderStartup.StartAndWaitForShutdownAsync(
            args,
            buildServiceProvider: a => BuildServiceProvider(a, logger));
    }

    /// <summary>
    /// Builds the same container with the no-op logger, so registration logs nothing.
    /// </summary>
    internal static IServiceProvider BuildServiceProvider(string[] args) =>
        BuildServiceProvider(args, NoOpLogger.Instance);

    internal static IServiceProvider BuildServiceProvider(string[] args, ILogger logger)
    {
        return ProviderStartup.BuildServiceProvider(
            args,
            configureServices: sc =>
            {
                var activated = CommandLineArgumentsInfo.GetActivatedTypeOrDefault(args);
                var providerCallerAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                var appSettings = sc.AddInventorProviderCommon(providerCallerAssembly);

                // Only register RealDWG services for DWG providers.
                if (activated.HasFlag(AddInTypeFlags.DWG))
                {
                    sc.AddInventorFileOperationProvider(appSettings, logger);
                    logger.Log(LogType.Info, "RealDWG/ASC/Hive resolution succeeded");
                    sc.AddInventorFileOperationProviderTypes();
                }
                // Registered for every activated type, whether or not the DWG flag is set.
                sc.AddInventorFileOperationProviderConfiguration();
            },
            skipUtx: false,
            logger: logger);
    }

    private static void AddInventorFileOperationProviderTypes(this IServiceCollection collection)
    {
        collection.AddFRMWrapperUtils();
        collection.AddSingleton<IPropertyMgr, PropertyMgr>();
        collection.AddCommonManagedUtils();
        collection.AddDBXEngineWrapper();
        collection.AddProvidersMAF();
    }
}
