using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Core.Jalvirex;
using Melvitia.Server.Core.Utils;
using JALVIREX.Client.SDK;
using JALVIREX.Common.Utils;
using JALVIREX.Service.Contracts;
using JALVIREX.Service.Initializer;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Utilities;

using JALVIREX.Logger;
using JALVIREX.Logger.Logging;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using JALVIREX.Client.SDK.Common;

/// <summary>
/// Utility class for all JALVIREX related activity
/// </summary>
public sealed class JalvirexUtilities : IJalvirexUtilities, IJalvirexServiceStarter
{
    public JalvirexUtilities(
        IFeatureFlags featureFlags,
        IJalvirexConfiguration jalvirexConfiguration)
    {
        _featureFlags = featureFlags;
        _jalvirexConfiguration = jalvirexConfiguration;
    }

    public IJalvirexApi JalvirexApi
    {
        // Throws until StartServiceAsync has run and again after StopServiceAsync has cleared the
        // instance.
        get => _jalvirexApi ?? throw new InvalidOperationException("JALVIREX not initialized or already shut down");
    }

    /// <summary>
    /// Starts the service up asynchronously and stores the task for future awaiting
    /// </summary>
    /// <returns></returns>
    public Task StartServiceAsync()
    {
        // Kept so StopServiceAsync can wait for a start still in progress. A second call replaces
        // the stored task.
        _startServiceTask = StartServiceImpl();
        return _startServiceTask;
    }

    private async Task StartServiceImpl()
    {
        var endPoint = _jalvirexConfiguration.ServiceTrailingEndPointSegment;
        // The endpoint segment also serves as the application's JALVIREX instance id.
        ApplicationState.Instance.JALVIREXInstanceId = endPoint;

        var pipelineDirectory = _jalvirexConfiguration.ProvidersPipelineDirectory;
        var rollingLogConfig = JalvirexRollingLogConfiguration.CreateConfgurationFromFile(_jalvirexConfiguration.RollingLogConfigurationFile,
            new JalvirexRollingLogNotifications());

        var configDir = _jalvirexConfiguration.ConfigurationDirectory;
        var settings = new CoreInitSettings(
            pipelineDirectory,
            shimReadActions: false,
            rollingLogConfiguration: rollingLogConfig,
            configDir,
            callback: InitializationCallback
            );

        // Assigned before InitializeAsync is awaited, so JalvirexApi already returns this instance
        // while initialization is in progress or after it has failed.
        _jalvirexApi = new JalvirexWcfServiceApi();

        await _jalvirexApi.InitializeAsync(settings)
            .ConfigureAwait(false);
        await _jalvirexApi.StartJalvirexService()
            .ConfigureAwait(false);

        // Runs only after both initialization and start succeed. If either throws, the provider
        // settings are left unchanged.
        InitializeProviderProperties();
    }

    private void InitializeProviderProperties()
    {
        var configApi = JalvirexApi.ConfigurationApi;
        var allProps = configApi.GetProviderProperties(ProviderPropertyOptions.None);

        // Let's not read files for general client scenarios
        TryUpdateProviderPropertyValue(allProps, "Operation.PrepareFilesForRead", bool.FalseString);
        // Without the flag the xref dumper setting keeps whatever value the provider already has.
        if (_featureFlags.JalvirexEnableXrefDumper)
        {
            TryUpdateProviderPropertyValue(allProps, "AutoCAD.EnableXrefDumper", bool.TrueString);
        }
    }

    private void TryUpdateProviderPropertyValue(IEnumerable<ProviderPropertyConfig> props, string name, string value)
    {
        // Names match case-insensitively and only the first match is updated. A property the
        // providers don't expose is skipped silently.
        var property = props.FirstOrDefault(prop => prop.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (property != null)
        {
            JalvirexApi.ConfigurationApi.UpdateProviderPropertyValue(property.Id, value);
        }
    }

    /// <summary>
    /// Method that gets triggered when something occurs in the initialization process
    /// </summary>
    /// <param name="args"></param>
    private void InitializationCallback(InitializationStatusArgs args)
    {
    }

    /// <summary>
    /// Stops the service.
    /// </summary>
    public async Task StopServiceAsync()
    {
        // Waits for any pending start first, so stopping never races an initialization that is
        // still running.
        var startWaitSuccess = await AwaitStartTaskForShutdownAsync().ConfigureAwait(false);
        if (_jalvirexApi == null)
        {
            // Already disposed, or never initialized -- nothing to do
            return;
        }

        if (startWaitSuccess)
        {
            // Only call into JALVIREX if it started successfully
            await _jalvirexApi.StopJalvirexService().ConfigureAwait(false);
        }

        // Dispose logging even if JALVIREX failed to start cleanly, so nothing leaks past shutdown
        JalvirexRollingLog.Dispose();

        // Clearing makes later JalvirexApi access throw and makes a repeated StopServiceAsync return
        // early.
        _jalvirexApi = null;
    }

    /// <summary>
    /// Awaits the previously stored start task and reports whether JALVIREX started successfully. A
    /// CommunicationException or TimeoutException from the initialization/start operations means the JALVIREX
    /// service is unresponsive or failed to start, so the caller must skip the
    /// service-unload call and release its local state so shutdown can proceed.
    /// </summary>
    /// <returns>
    /// True when JALVIREX started successfully (or no start task was issued), false when the start operation
    /// failed or timed out.
    /// </returns>
    private async Task<bool> AwaitStartTaskForShutdownAsync()
    {
        var startTask = _startServiceTask;
        if (startTask == null)
        {
            // No start was ever issued. _jalvirexApi is then still null, so StopServiceAsync returns
            // early.
            return true;
        }

        try
        {
            await startTask.ConfigureAwait(false);
            return true;
        }
        catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
        {
            Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Warning, null, null, ex,
                "JALVIREX service failed or timed out during start; proceeding with shutdown cleanup");
            return false;
        }
    }

    /// <summary>
    /// Launches the JALVIREX settings GUI
    /// </summary>
    /// <param name="serviceTrailingEndPointSegment"></param>
    /// <param name="settingsConsoleExeFolderPath">The directory containing the settings console executable.</param>
    public static void LaunchFileOperationsSystemSettingConsole(
        string serviceTrailingEndPointSegment,
        string settingsConsoleExeFolderPath)
    {
        try
        {
            JALVIREX.Client.SDK.Utils.LaunchSettingsConsole(serviceTrailingEndPointSegment, settingsConsoleExeFolderPath);
        }
        catch (Exception ex)
        {
            Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Error, null,
                new[]
                {
                    KeyValuePairUtils.CreateStringPair("JALVIREX Instance Id", serviceTrailingEndPointSegment),
                    KeyValuePairUtils.CreateStringPair("FolderPath", settingsConsoleExeFolderPath)
                }, ex, "Unable to launch JALVIREX Settings Console");
            // Rethrown after logging so the caller still sees the launch failure.
            throw;
        }
    }

    private readonly IFeatureFlags _featureFlags;
    private readonly IJalvirexConfiguration _jalvirexConfiguration;
    private JalvirexWcfServiceApi? _jalvirexApi;
    private Task? _startServiceTask;

    /// <summary>
    /// Class to do rollover logs writing. This is the callback that JALVIREX uses to actually log the messages that it's logging
    /// </summary>
    private sealed class JalvirexRollingLogNotifications : IRollingLogNotifications
    {
        /// <summary>
        /// Gets whether or not logging is enabled or not
        /// </summary>
        public bool IsLoggingEnabled => _logger is not null;
        public bool NotifyInline => true;
        public void OnMessageLogged(LogMessage loggedMessage)
        {
            // Null messages are ignored rather than forwarded.
            if (loggedMessage is null)
            {
                return;
            }

            // Critical and Error both map to Error. Information and any other unlisted type fall
            // through to Info.
            var logType = loggedMessage.EventType.TraceEventType switch
            {
                TraceEventType.Critical or TraceEventType.Error => Autodesk.Common.Logging.LogType.Error,
                TraceEventType.Warning => Autodesk.Common.Logging.LogType.Warning,
                TraceEventType.Verbose => Autodesk.Common.Logging.LogType.Debug,
                TraceEventType.Start or TraceEventType.Stop or TraceEventType.Suspend or TraceEventType.Resume => Autodesk.Common.Logging.LogType.Info,
                _ => Autodesk.Common.Logging.LogType.Info,
            };

            // Convert property dictionary to IEnumerable<KeyValuePair<string, string>>
            var logProperties = loggedMessage.Properties?.Select(k => new KeyValuePair<string, string>(k.Key, k.Value?.ToString() ?? string.Empty));

            // Operation start (success or failure) is also recorded via KPIs, but doesn't hurt to log too
            if (loggedMessage.MessageType == LogMessageType.CustomBegin)
            {
                // KPI start messages are forwarded even when they are trace messages.
                _logger?.Log(logType, null, logProperties, loggedMessage.Message);
            }
            else if (loggedMessage.MessageType != LogMessageType.CustomEnd && (!loggedMessage.IsTraceMessage))
            {
                // KPI end messages and trace messages are dropped. Everything else is forwarded.
                _logger?.Log(logType, null, logProperties, loggedMessage.Message);
            }
        }
        /// <summary>
        /// Captured once when the instance is created. If no application logger exists then,
        /// IsLoggingEnabled stays false for this instance.
        /// </summary>
        private readonly Autodesk.Common.Logging.ILogger? _logger =
            Logging.Logger?.CreateContextLogger(Tags.Jalvirex, null);
    }
}
