// Stand-in for the vendor's usage-telemetry library (AdpUtils), which can't be had: nothing is sent;
// every event is written to Trace, and the user is never opted in. It lives in the tray because its
// calls carry the tray's own types.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

public static class AdpUtils
{
    private static Action<StartupInformation>? _startupInformationLogged;

    public sealed class StartupInformation
    {
        public StartupInformation(string source, string message, double? durationSeconds)
        {
            Source = source;
            Message = message;
            DurationSeconds = durationSeconds;
        }

        public string Source { get; }

        public string Message { get; }

        public double? DurationSeconds { get; }
    }

    public static bool IsUserOptedIn => false;

    public static bool? PropertiesSettingsAvailable { get; set; }

    public static bool? IsAuthenticated { get; set; }

    public static UpdateCheckResult? LastUpdateCheckResult { get; set; }

    public static string? StartType { get; private set; }

    public static void Initialize(ICoreLogger coreLogger, IAdpAnalytics adpAnalytics, IAdpInitializer adpInitializer,
        string startType, Action<StartupInformation> startupInformationLogged)
    {
        StartType = startType;
        _startupInformationLogged = startupInformationLogged;
        Write("Initialize", startType);
    }

    public static void UninitMc3()
    {
        _startupInformationLogged = null;
        Write("Uninitialize");
    }

    public static void DisplayOptInDialog(IntPtr parentWindowHandle) => Write("OptInDialog", "not available");

    public static void LogUserConfigCorrupt(string message) => Write("UserConfigCorrupt", message);

    public static void LogHeartbeat(string source) => Write("Heartbeat", source);

    public static void LogShutdown(GenericType genericType, Exception exception, string source)
        => Write("Shutdown", genericType, source, exception?.Message);

    public static void LogEventLogEntry(string report, string? message, GenericType type,
        IEnumerable<Tuple<string, string>>? properties = null)
        => Write("EventLogEntry", type, report, message, Join(properties));

    public static void LogGenericReport(string category, string messageTemplate, GenericType type,
        IEnumerable<Tuple<string, string>> properties)
        => Write("GenericReport", category, type, messageTemplate, Join(properties));

    public static void LogCommand(string commandName, string commandSource, ProcessData? processData,
        CommandResult? result, string? resultMessage, TimeSpan? duration, GenericProperties? properties)
        => Write("Command", commandName, commandSource, processData?.ToString(), result, resultMessage, duration);

    public static void LogStartupInformationStep(string stepName, double durationSeconds)
    {
        Write("StartupStep", stepName, durationSeconds);
        _startupInformationLogged?.Invoke(new StartupInformation(stepName, null!, durationSeconds));
    }

    public static void LogStartupInformation(string failureSource, string failureMessage)
    {
        Write("StartupInformation", failureSource, failureMessage);
        _startupInformationLogged?.Invoke(new StartupInformation(failureSource, failureMessage, null));
    }

    public static void LogConnectionType(string providerType, string providerDisplayName)
        => Write("ConnectionType", providerType, providerDisplayName);

    public static void LogLoadedConnector(string connectorType, string connectorVersion, string apiVersion, string fixedDrive)
        => Write("LoadedConnector", connectorType, connectorVersion, apiVersion, fixedDrive);

    public static void LogConnectorCrash(string connectorType, string connectorDisplayName)
        => Write("ConnectorCrash", connectorType, connectorDisplayName);

    public static void LogUploadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber)
        => Write("UploadSession", sessionId, aveUploadSpeed, filesNumber, failedFilesNumber);

    public static void LogUploadSessionFile(string sessionId, int uploadTime, int refCount, long fileSize, string fileExtension)
        => Write("UploadSessionFile", sessionId, uploadTime, refCount, fileSize, fileExtension);

    public static void LogDownloadSession(string sessionId, double aveUploadSpeed, int filesNumber, int failedFilesNumber)
        => Write("DownloadSession", sessionId, aveUploadSpeed, filesNumber, failedFilesNumber);

    public static void LogDownloadSessionFile(string sessionId, int uploadTime, long fileSize, string fileExtension)
        => Write("DownloadSessionFile", sessionId, uploadTime, fileSize, fileExtension);

    public static void LogGeneric(string source, string category, GenericType type, string message, GenericProperties properties)
        => Write("Generic", source, category, type, message);

    public static void LogApiCall(IAdpApiCallInfo apiCallInfo, GenericType type, string message, ProcessData? processData)
        => Write("ApiCall", type, message, processData?.ToString());

    public static void RefreshDrivesResult(IList<AdpDriveInformation> drives)
        => Write("RefreshDrives", drives?.Count);

    public static void TrayGoingOffline(bool isForced, string reason) => Write("GoingOffline", isForced, reason);

    public static void DragInData(DriveType sourceDriveType, string targetAddinName)
        => Write("DragInData", sourceDriveType, targetAddinName);

    public static void StartDependentWindowsServices(string result, double durationSeconds, string errorMessage)
        => Write("StartDependentWindowsServices", result, durationSeconds, errorMessage);

    private static string? Join(IEnumerable<Tuple<string, string>>? properties)
        => properties == null ? null : string.Join(", ", properties.Select(p => p.Item1 + "=" + p.Item2));

    private static void Write(string eventName, params object?[] values)
        => Trace.WriteLine("ADP " + eventName + ": " + string.Join(" | ", values.Where(v => v != null)));
}
