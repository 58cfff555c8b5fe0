using Microsoft.Extensions.DependencyInjection;
using Serilog.Events;
using System.Reflection;
using Autodesk.Common.Logging;
using JALVIREX.Common.Contracts;
using JALVIREX.AddInProcess.Common;
using JALVIREX.AddInProcess.Common.Logging;
using JALVIREX.AddIns.FileOperationProviders.AutoCAD;
using FRMWrapperUtils;
using Common.ManagedUtils;
using DBXEngineWrapper;
using FBPWrapper;
using FBPWrapper.Contracts;
using JALVIREX.Providers.MAF;

namespace JALVIREX.AddInProcess.AutoCAD;

/// <summary>
/// Process host for the AutoCAD file-operation add-in.
/// </summary>
internal static class Program
{
	private const string ProcessName = "AutoCAD";

	// Tracks Serilog ownership between the crash handlers and the process-exit handler.
	// 0 = not yet disposed, 1 = disposed or handed over to the crash handlers.
	private static int _serilogDisposed;

	private static Task Main(string[] args)
	{
		// Logger creation is wrapped so that a failure falls back to a no-op logger
		// instead of skipping ProviderStartup.
		ILogger            logger;
		IDisposable?       serilogInstance;
		try
		{
			var level = AddInProcessLoggerFactory.ParseLogLevel(args);
			(logger, serilogInstance) = AddInProcessLoggerFactory.Create(ProcessName, level);
		}
		catch (Exception)
		{
			logger         = NoOpLogger.Instance;
			serilogInstance = null;
		}

		// Registered before anything else can fail, so later startup errors reach the crash
		// handlers.
		AddInProcessLoggerFactory.RegisterCrashHandlers(logger, serilogInstance,
			onSerilogDisposed: () => Interlocked.Exchange(ref _serilogDisposed, 1));

		logger.Log(LogType.Information, "AddInProcess starting. Args: {Args}", string.Join(" ", args));

		IDisposable? _utxInitializer;
		try
		{
			// Runs before the service provider is built; any failure is logged and rethrown,
			// ending startup.
			_utxInitializer = FRMWrapperUtils.ServiceCollectionExtensions.InitializeUtxEarly(null);
			logger.Log(LogType.Information, "UTX initialization succeeded");
		}
		catch (Exception ex)
		{
			logger.Log(LogType.Error, null, null, ex, "Critical: Early UTX initialization failed");
			throw;
		}

		// Registered only after UTX initialization succeeds; a failed initialization rethrows
		// before this handler exists.
		AppDomain.CurrentDomain.ProcessExit += (_, _) =>
		{
			logger.Log(LogType.Information, "AddInProcess exiting");
			try
			{
				_utxInitializer?.Dispose();
			}
			finally
			{
				// The crash handlers may already own and have disposed this instance.
				// Only dispose here if they did not.
				if (Interlocked.Exchange(ref _serilogDisposed, 1) == 0)
					serilogInstance?.Dispose();
			}
		};

		// The delegate receives the args passed to it and reuses the logger created above, so
		// services log to the same sink.
		return ProviderStartup.StartAndWaitForShutdownAsync(
			args, a => BuildServiceProvider(a, logger));
	}

	/// <summary>
	/// Overload without a logger; services built through it log to the no-op logger.
	/// </summary>
	internal static IServiceProvider BuildServiceProvider(string[] args) =>
		BuildServiceProvider(args, NoOpLogger.Instance);

	internal static IServiceProvider BuildServiceProvider(string[] args, ILogger logger) =>
		ProviderStartup.BuildServiceProvider(args, sc =>
		{
			var type           = CommandLineArgumentsInfo.GetActivatedTypeOrDefault(args);
			var addInAssembly  = Assembly.GetExecutingAssembly();

			var settings = sc.AddAutoCADProviderCommon(addInAssembly);

			// Engine and file-operation types are registered only for the provider activation
			// type; configuration is registered for every type.
			if (type.HasFlag(AddInTypeFlags.JALVIREXAddinProvider))
			{
				sc.AddAutoCADFileOperationProvider(settings, logger);
				logger.Log(LogType.Information, "RealDWG/ASC/Hive resolution succeeded");
				sc.AddAutoCADFileOperationProviderTypes();
			}

			sc.AddAutoCADFileOperationProviderConfiguration();
		}, false, logger);

	private static void AddAutoCADFileOperationProviderTypes(this IServiceCollection sc)
	{
		sc.AddFRMWrapperUtils();
		sc.AddSingleton<IPropertyMgr, PropertyMgr>();
		sc.AddCommonManagedUtils();
		sc.AddDBXEngineWrapper();
		sc.AddProvidersMAF();
	}
}
