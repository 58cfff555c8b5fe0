using System;
using System.ServiceModel;
using System.ServiceProcess;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using FileSystemMonitor.Core;
using FileSystemMonitorWindowsService;
using Melvitia.Common.Utilities.Configuration;
using ServiceConfiguration = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.ServiceConfiguration;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// The Windows service: starts the file system monitor and serves it to the product's processes, at the
    /// address the settings FileSystemMonitor.Service.Type (NamedPipes or Tcp), .Port and .TrailingEndPointSegment
    /// give, as the clients read them.
    /// </summary>
    internal sealed class WindowsService : ServiceBase
    {
        private ServiceHost _host;

        public WindowsService()
        {
            ServiceName = Constants.ServiceName;
        }

        internal void StartService()
        {
            // A service starts in the system folder; the monitor reads its configuration beside the program.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                WindowsServiceLogger.Initialize();
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.Security.SecurityException || ex is NotSupportedException)
            {
                // Without the right to register the event log source the service still runs, logging to its file.
            }

            var logFile = ExeConfigurationManager.GetExpandedPathFromAppSetting("FSM.Logging.File", true, "Logs/FileSystemMonitor.log");
            var logger = new SerilogLogger(new FilePath(logFile), Constants.ServiceName, Constants.ServiceNameLog);
            FileSystemMonitorService.Logger = logger;
            FileSystemMonitorSingleton.SetLogger(logger, SerilogLogger.SendFilterDriverMessagesToViewer);

            var monitor = FileSystemMonitorSingleton.Instance;
            monitor.ShutdownRequested += (s, e) => Stop();
            monitor.Start();

            var port = ExeConfigurationManager.TryGetAppSettingAs<int>("FileSystemMonitor.Service.Port");
            _host = FileSystemMonitorServiceHost.Open(new ServiceConfiguration(
                ExeConfigurationManager.GetAppSetting("FileSystemMonitor.Service.Type", "NamedPipes"),
                port,
                ExeConfigurationManager.GetAppSetting("FileSystemMonitor.Service.TrailingEndPointSegment")));
            logger.Log(LogType.Information, "File System Monitor Service started at {Address}", _host.BaseAddresses.Count > 0 ? _host.BaseAddresses[0].ToString() : _host.Description.Endpoints[0].Address.ToString());
        }

        internal void StopService()
        {
            _host?.Abort();
            _host = null;
            FileSystemMonitorSingleton.DisposeInstance(false);
        }

        protected override void OnStart(string[] args) => StartService();

        protected override void OnStop() => StopService();
    }
}
