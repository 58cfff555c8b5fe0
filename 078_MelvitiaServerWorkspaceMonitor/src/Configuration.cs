/*
 * Holds the workspace monitor's settings as a lazily created, process-wide singleton whose values
 * are read once, on the first access to Instance. The private constructor assigns built-in
 * defaults. Then _DeserializeWorkspaceMonitorConfigFileAndApply overwrites them from the
 * executable's app settings through ExeConfigurationManager, and two wait values can fall back to
 * the Windows ServicesPipeTimeout registry value. Duration settings are written in the config as
 * TimeSpan strings and exposed here as whole seconds, minutes or milliseconds. Every property has
 * a private setter and is assigned only during construction, so the values never change
 * afterwards.
 */
using ConfigurationExeConfigurationManager = Melvitia.Common.Utilities.Configuration.ExeConfigurationManager;
using Win32RegistryUtils = Melvitia.Common.Utilities.Win32.RegistryUtils;
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Windows;

namespace Melvitia.Server.WorkspaceMonitor
{
    internal class Configuration
    {
        /// <summary>
        /// System.Lazy built with only a factory is thread-safe, so concurrent first reads of
        /// Instance still construct one Configuration and read the config once.
        /// </summary>
        private static System.Lazy<Configuration> _lazy = new System.Lazy<Configuration>(() => new Configuration());

        private Configuration()
        {
            // Every one of these is assigned again in
            // _DeserializeWorkspaceMonitorConfigFileAndApply, which repeats the boolean and port
            // defaults before each optional read, so all of them are overwritten by the time the
            // constructor returns.
            this.IsEnabled = true;
            this.IsNotificationsEnabled = true;
            this.ProcessFileActionsListTimerIntervalSeconds = 5;
            this.MinimumInactivityDurationForEntryToBeProcessedSeconds = 10;
            this.AutoSyncIntervalDefaultMinutes = 3;
            this.AutoSyncIntervalDefaultMinutesOverrideAll = false;
            this.LaunchFileActionListWindowOnStart = false;
            this.WaitForFileSystemMonitorToStartMilliseconds = 30 * 1000;
            this.WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds = 120 * 1000;
            this.FileSystemMonitorServiceType = string.Empty;
            this.FileSystemMonitorServicePort = 809;
            this.FileSystemMonitorServiceTrailingEndPointSegment = string.Empty;
            this.FileSystemMonitorServiceHostWindowsServiceName = string.Empty;
            this.FileSystemMonitorServiceLastInfoLogFile = string.Empty;
            this._DeserializeWorkspaceMonitorConfigFileAndApply();
            return;
        }

        public static Configuration Instance
        {
            get
            {
                return _lazy.Value;
            }
        }

        public bool IsEnabled { get; private set; }
        public bool IsNotificationsEnabled { get; private set; }
        public int ProcessFileActionsListTimerIntervalSeconds { get; private set; }
        public int MinimumInactivityDurationForEntryToBeProcessedSeconds { get; private set; }
        public int AutoSyncIntervalDefaultMinutes { get; private set; }
        public bool AutoSyncIntervalDefaultMinutesOverrideAll { get; private set; }
        public bool LaunchFileActionListWindowOnStart { get; private set; }
        public int WaitForFileSystemMonitorToStartMilliseconds { get; private set; }
        public int WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds { get; private set; }

        public string FileSystemMonitorServiceType { get; private set; }
        public int FileSystemMonitorServicePort { get; private set; }
        public string FileSystemMonitorServiceTrailingEndPointSegment { get; private set; }
        public string FileSystemMonitorServiceHostWindowsServiceName { get; private set; }
        public string FileSystemMonitorServiceLastInfoLogFile { get; private set; }

        /// <summary>
        /// Reads each setting in turn. Boolean and integer settings use TryGetAppSetting and keep
        /// the default just assigned when it returns false. Duration settings are fetched with
        /// GetAppSetting and parsed by TimeSpan.Parse with the invariant culture, so a string that
        /// is not a valid TimeSpan makes Parse throw out of the constructor.
        /// </summary>
        private void _DeserializeWorkspaceMonitorConfigFileAndApply()
        {
            this.IsEnabled = true;
            bool isEnabled;
            if (ConfigurationExeConfigurationManager.TryGetAppSetting("WorkspaceMonitor.IsEnabled",
                out isEnabled))
            {
                this.IsEnabled = isEnabled;
            }

            this.IsNotificationsEnabled = true;
            bool isNotificationsEnabled;
            if (ConfigurationExeConfigurationManager.TryGetAppSetting("WorkspaceMonitor.IsNotificationsEnabled",
                out isNotificationsEnabled))
            {
                this.IsNotificationsEnabled = isNotificationsEnabled;
            }

            var val = TimeSpan.Parse(
                ConfigurationExeConfigurationManager.GetAppSetting("WorkspaceMonitor.ProcessFileActionsListTimerInterval"), System.Globalization.CultureInfo.InvariantCulture);
            // The cast truncates toward zero: "00:00:05.9" gives TotalSeconds 5.9 and stores 5.
            this.ProcessFileActionsListTimerIntervalSeconds = (int)val.TotalSeconds;

            val = TimeSpan.Parse(
                ConfigurationExeConfigurationManager.GetAppSetting("WorkspaceMonitor.MinimumInactivityDurationForEntryToBeProcessed"),
                System.Globalization.CultureInfo.InvariantCulture);
            this.MinimumInactivityDurationForEntryToBeProcessedSeconds = (int)val.TotalSeconds;

            val = TimeSpan.Parse(
                ConfigurationExeConfigurationManager.GetAppSetting("WorkspaceMonitor.AutoSyncIntervalDefault"), System.Globalization.CultureInfo.InvariantCulture);
            // Stored in whole minutes, so sub-minute parts are dropped: "00:03:30" gives
            // TotalMinutes 3.5 and stores 3.
            this.AutoSyncIntervalDefaultMinutes = (int)val.TotalMinutes;
            this.AutoSyncIntervalDefaultMinutesOverrideAll = false;
            bool autoSyncIntervalDefaultMinutesOverrideAll;
            if (ConfigurationExeConfigurationManager.TryGetAppSetting("WorkspaceMonitor.AutoSyncIntervalDefaultMinutesOverrideAll",
                out autoSyncIntervalDefaultMinutesOverrideAll))
            {
                this.AutoSyncIntervalDefaultMinutesOverrideAll = autoSyncIntervalDefaultMinutesOverrideAll;
            }

            this.LaunchFileActionListWindowOnStart = false;
            bool shouldLaunchFAUIOnStart;
            if (ConfigurationExeConfigurationManager.TryGetAppSetting("WorkspaceMonitor.LaunchFileActionListWindowOnStart",
                out shouldLaunchFAUIOnStart))
            {
                this.LaunchFileActionListWindowOnStart = shouldLaunchFAUIOnStart;
            }

            // ServicesPipeTimeout is the Windows service control manager's start timeout in
            // milliseconds. It is read once here and serves both wait settings below, with 60000
            // passed as the helper's last argument.
            var fileSysMonServiceWaitForServiceStartMillis = Win32RegistryUtils.ReadLocalMachineRegistryDWord("System\\CurrentControlSet\\Control", "ServicesPipeTimeout", 60000);
            val = TimeSpan.Parse(
                ConfigurationExeConfigurationManager.GetAppSetting("WorkspaceMonitor.WaitForFileSystemMonitorToStart"), System.Globalization.CultureInfo.InvariantCulture);
            // A zero or negative duration such as "00:00:00" selects the registry value, so if
            // that read yields 60000 the wait becomes 60000 ms; "00:00:30" gives 30000 instead.
            int waitfor = (int)val.TotalMilliseconds;
            if (waitfor <= 0)
            {
                this.WaitForFileSystemMonitorToStartMilliseconds = fileSysMonServiceWaitForServiceStartMillis;
            }
            else
            {
                this.WaitForFileSystemMonitorToStartMilliseconds = waitfor;
            }

            val = TimeSpan.Parse(
                ConfigurationExeConfigurationManager.GetAppSetting("WorkspaceMonitor.WaitForFileSystemMonitorToStartIfServiceIsStarting"),
                System.Globalization.CultureInfo.InvariantCulture);

            // Same rule as above, applied to the wait used when the service is already starting.
            waitfor = (int)val.TotalMilliseconds;
            if (waitfor <= 0)
            {
                this.WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds = fileSysMonServiceWaitForServiceStartMillis;
            }
            else
            {
                this.WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds = waitfor;
            }

            // The four service strings take whatever GetAppSetting returns, replacing the
            // empty-string defaults from the constructor.
            this.FileSystemMonitorServiceType = ConfigurationExeConfigurationManager.GetAppSetting("FileSystemMonitor.Service.Type");

            // Port 809 is kept unless FileSystemMonitor.Service.Port is present and reads as an
            // int.
            this.FileSystemMonitorServicePort = 809;
            int filesysMonHostPort;
            if (ConfigurationExeConfigurationManager.TryGetAppSetting("FileSystemMonitor.Service.Port", out filesysMonHostPort))
            {
                this.FileSystemMonitorServicePort = filesysMonHostPort;
            }

            this.FileSystemMonitorServiceTrailingEndPointSegment = ConfigurationExeConfigurationManager.GetAppSetting("FileSystemMonitor.Service.TrailingEndPointSegment");
            this.FileSystemMonitorServiceHostWindowsServiceName =
                ConfigurationExeConfigurationManager.GetAppSetting("FileSystemMonitor.Service.HostWindowsServiceName");

            this.FileSystemMonitorServiceLastInfoLogFile =
                ConfigurationExeConfigurationManager.GetAppSetting("FileSystemMonitor.Service.LastInfoLogFile");
            return;
        }
    }
}
