/*
 * Exposes application settings read through ExeConfigurationManager as typed values: paths,
 * TimeSpans parsed with invariant culture, integers, booleans, URIs, port ranges and string sets.
 * Nearly all members are static and read the configuration again on every access; this class keeps
 * no copies. The single lazily created Instance touches a set of core settings in its constructor
 * so that problems with them surface on first use. It also carries the registry-backed
 * AdministratorSettings and the RunInSafeMode value, which is read from and written back to the
 * host executable's configuration file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Autodesk.Extensions;
using Melvitia.Common.Utils;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Parsers;
using Microsoft.Win32;

using MelvitiaConfigurationManager = Melvitia.Common.Utilities.Configuration.ExeConfigurationManager;
using SingleSignOnEnvironment = Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment;
using Convert = System.Convert;

namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Configuration and diagnostics settings accessible by the user.
    /// </summary>
    public sealed class ConfigurationSettings
    {
        /// <summary>
        /// Built once per ConfigurationSettings object. With the private constructor and the single
        /// Instance, its lazy registry reads happen at most once per process.
        /// </summary>
        public AdministratorSettings AdministratorSettings { get; } = new AdministratorSettings(new RegistryService());

        /// <summary>
        /// Each listed getter is evaluated once and its result discarded. If any of them throws
        /// (TimeSpan.Parse does on a missing or malformed value), the first Instance read throws,
        /// and because Lazy caches that exception, later reads rethrow it. The temporary-directory
        /// call also hands the per-process path to CreatePathForConfigurationSetting.
        /// </summary>
        private ConfigurationSettings()
        {
            _ = WorkspaceDirectory;
            _ = DataSourceBridgeConfigurationFile;
            _ = DataSourceInstanceConfigDirectory;
            _ = DataSourceInstanceTempDirectory;
            _ = DataSourceInstanceTempIconsDirectory;
            _ = PendingTasksStorageFile;
            _ = PendingTaskRetryDuration;
            _ = PendingTaskNotificationDuration;
            _ = DataSourceServiceGetChildrenDelay;
            _ = FileActionsListBackupFile;
            GetProcessBasedTemporaryWorkingDirectory();
            _ = IconResourcesDirectory;
            _ = ShellServicePorts;
            _ = ShellOpenDialogWordlistFile;
            _ = ShellSaveDialogWordlistFile;
            _ = EnhancedFileCommands;
        }
        
        /// <summary>
        /// Backed by _lazy, whose default Lazy&lt;T&gt; mode builds the object only once, even if
        /// several threads ask at the same moment.
        /// </summary>
        public static ConfigurationSettings Instance
        {
            get
            {
                return _lazy.Value;
            }
        }

        #region Core

        /// <summary>
        /// Static path getters like this one read and expand the app setting on every call rather
        /// than storing it.
        /// </summary>
        public static string WorkspaceDirectory
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.WorkspaceDirectory", false);
            }
        }

        /// <summary>
        /// Some getters below pass literal copies of these strings
        /// (DataSourceInstanceConfigDirectory and both StartDependentWindowsServices settings).
        /// Renaming a key here alone does not change what those getters read.
        /// </summary>
        public static class Keys
        {
            public static readonly string DataSourceBridgeConfigurationFileKey = "Core.DataSourceBridgeConfigurationFile";
            public static readonly string DataSourceInstanceConfigDirectoryKey = "Core.DataSourceInstanceConfigDirectory";
            public static readonly string TemporaryWorkingDirectoryKey = "Core.TemporaryWorkingDirectory";
            public static readonly string SymbolicLinkDirectoryKey = "Core.SymbolicLinkDirectory";
            public static readonly string OfflineAccessPeriod = "Core.OfflineAccessPeriod";
            public static readonly string StartDependentWindowsServices_AutoStartWait = "Core.StartDependentWindowsServices.AutoStartWait";
            public static readonly string StartDependentWindowsServices_ResponseWait = "Core.StartDependentWindowsServices.ResponseWait";
            public static readonly string EnsureExternalProcessAllowed = "Core.EnsureExternalProcessAllowed";
        }

        public static string DataSourceBridgeConfigurationFile
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting(Keys.DataSourceBridgeConfigurationFileKey, false);
            }
        }

        /// <summary>
        /// Delay during data source service shutdown to allow clients to get all the data.
        /// </summary>
        public static int DataSourceServiceGetChildrenDelay
        {
            get
            {
                // Converted by GetAppSettingAs<int>, which decides what a missing value yields.
                return MelvitiaConfigurationManager.GetAppSettingAs<int>("Core.DataSourceServiceGetChildrenDelay");
            }
        }

        public static string DataSourceInstanceConfigDirectory
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.DataSourceInstanceConfigDirectory", false);
            }
        }

        public static string DataSourceInstanceTempDirectory
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.DataSourceInstanceTempDirectory", false);
            }
        }

        public static string DataSourceInstanceTempIconsDirectory
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.DataSourceInstanceTempIconsDirectory", false);
            }
        }

        public static string PendingTasksStorageFile
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.PendingTasksStorageFile", true);
            }
        }
        
        /// <summary>
        /// The time we will wait before attempting to retry a pending task after it fails
        /// </summary>
        public static TimeSpan PendingTaskRetryDuration
        {
            get
            {
                // TimeSpan.Parse accepts forms such as 00:05:00 (five minutes) or 1.00:00:00 (one
                // day) and throws on a missing or malformed value. Every TimeSpan setting in this
                // class follows this pattern.
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.PendingTaskRetryDuration"), CultureInfo.InvariantCulture);
            }
        }
        
        /// <summary>
        /// The time we will wait before attempting to retry a pending task after it fails
        /// </summary>
        public static TimeSpan PendingTaskAggressiveRetryDuration
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.PendingTaskAggressiveRetryDuration"), CultureInfo.InvariantCulture);
            }
        }

        public static TimeSpan PendingTaskNotificationDuration
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.PendingTaskNotificationDuration"), CultureInfo.InvariantCulture);
            }
        }

        public static TimeSpan HistoricalJobDatabaseRetentionDuration
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.HistoricalJobDatabaseRetentionDuration"), CultureInfo.InvariantCulture);
            }
        }

        public static TimeSpan HomeScreenHistoricalJobDisplayDuration
        {
            get
            {
                return TimeSpan.Parse(
                    MelvitiaConfigurationManager.GetAppSetting("Core.HomeScreenHistoricalJobDisplayDuration"),
                    CultureInfo.InvariantCulture);
            }
        }

        public static TimeSpan HomeScreenHistoricalJobDisplayCleanupPeriod
        {
            get
            {
                return TimeSpan.Parse(
                    MelvitiaConfigurationManager.GetAppSetting("Core.HomeScreenHistoricalJobDisplayCleanupPeriod"),
                    CultureInfo.InvariantCulture);
            }
        }

        public static string FileActionsListBackupFile
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.FileActionsListBackupFile", false);
            }
        }

        public static string GetProcessBasedTemporaryWorkingDirectory()
        {
            //NOTE: this is a unique directory based upon the current process
            //NOTE: for a safily complete unique directory we must take into account the AppDomain as well
            //NOTE: but supporting cross appdomain semaphores is beyond the scope of out needs
            int processId = Process.GetCurrentProcess().Id;
            // Example: with no configured directory and a temp path of C:\Temp\, process 4242 gets
            // C:\Temp\4242. The id is formatted invariantly so the folder name carries no
            // separators.
            string workingDirectory = Path.Combine(TemporaryWorkingDirectoryFromConfiguration ?? Path.GetTempPath(), processId.ToString(CultureInfo.InvariantCulture));

            // This runs on every call, not only the first, so the folder is requested again each
            // time the path is asked for.
            MelvitiaConfigurationManager.CreatePathForConfigurationSetting(workingDirectory);

            return workingDirectory;
        }

        private static string TemporaryWorkingDirectoryFromConfiguration
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting(Keys.TemporaryWorkingDirectoryKey, true);
            }
        }

        public static string SymbolicLinkDirectory
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting(Keys.SymbolicLinkDirectoryKey, true);
            }
        }

        public static string IconResourcesDirectory
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.IconResourcesDirectory", false);
            }
        }

        /// <summary>
        /// The time to allow Windows to AutoStart dependent services.
        /// After this time, if any of the dependent services are not running, they will be started by this process.
        /// </summary>
        public static TimeSpan StartDependentWindowsServices_AutoStartWait
        {
            get
            {
                // AdminServicesUtilities turns this value into milliseconds for its StartWait
                // argument, so 00:01:30 becomes 90000.
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.StartDependentWindowsServices.AutoStartWait"), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The time to allow starting dependent services before giving up.
        /// If zero, there is no time limit.
        /// </summary>
        public static TimeSpan StartDependentWindowsServices_ResponseWait
        {
            get
            {
                // AdminServicesUtilities maps zero to an unbounded WaitForExit. Otherwise it waits
                // this many milliseconds and then kills the helper process.
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.StartDependentWindowsServices.ResponseWait"), CultureInfo.InvariantCulture);
            }
        }
        
        /// <summary>
        /// The maximum allowable length, in chars, for a valid Vault path.
        /// Paths longer than this will cause issues for Inventor (and possibly other) Host Applications.
        /// </summary>
        public static int MaxPathLength
        {
            get
            {
                int maxPathLength;
                // When TryGetAppSetting reports failure, the fixed limit of 244 characters
                // applies.
                if (!MelvitiaConfigurationManager.TryGetAppSetting("Core.MaxPathLength", out maxPathLength))
                {
                    return 244;
                }

                return maxPathLength;
            }
        }

        #endregion

        #region Windows Services

        public static Uri FileSystemMonitorSubscriptionSource
        {
            get
            {
                string subscriptionSource = MelvitiaConfigurationManager.GetAppSetting("FileSystemMonitor.Service.SubscriptionSource");
                // A blank or whitespace setting falls back to the built-in address. A value that
                // is not a valid absolute URI makes the Uri constructor throw.
                if (string.IsNullOrWhiteSpace(subscriptionSource))
                {
                    subscriptionSource = @"https://config.example/2017/CDX/FileSystemMonitorConfig.V3.xml";
                }

                return new Uri(subscriptionSource);
            }
        }

        #endregion

        #region Process Launching

        public static bool EnsureExternalProcessAllowed
        {
            get
            {
                // Read as nullable so that a null result defaults to true rather than false; the
                // check stays on unless the setting explicitly says false.
                return MelvitiaConfigurationManager.GetAppSettingAs<bool?>(Keys.EnsureExternalProcessAllowed).GetValueOrDefault(true);
            }
        }

        public static IEnumerable<int> ShellServicePorts
        {
            get
            {
                // Null is the default when the key is absent. RangeParser turns the range text
                // into individual port numbers, and its handling of null decides what an absent
                // setting yields.
                string portRanges = MelvitiaConfigurationManager.GetAppSetting("Core.ShellServicePorts", null);
                return RangeParser.ParseRange(portRanges);
            }
        }

        public static string ShellOpenDialogWordlistFile
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.ShellOpenDialogWordListFile", false);
            }
        }

        public static string ShellSaveDialogWordlistFile
        {
            get
            {
                return MelvitiaConfigurationManager.GetExpandedPathFromAppSetting("Core.ShellSaveDialogWordListFile", false);
            }
        }

        public static bool EnhancedFileCommands
        {
            get
            {
                bool result;
                // When TryGetAppSetting fails, the feature stays off.
                if (MelvitiaConfigurationManager.TryGetAppSetting("Core.EnhancedFileCommands", out result))
                {
                    return result;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Declared after the members, but static field initializers run at type initialization, so
        /// it is set before Instance can read it.
        /// </summary>
        private static readonly Lazy<ConfigurationSettings> _lazy = new Lazy<ConfigurationSettings>(() => new ConfigurationSettings());
        #endregion

        /// <summary>
        /// HKCU is the first member and so the enum's default value; None must be returned
        /// explicitly to mean no override.
        /// </summary>
        public enum RegistryHiveType
        {
            HKCU,
            HKLM,
            None
        }

        /// <summary>
        /// Reads the host executable's configuration object directly rather than through the
        /// app-setting helpers, so it sees what the RunInSafeMode setter saved. A missing entry and
        /// text that bool.TryParse rejects both give null.
        /// </summary>
        private static bool? GetRunInSafeMode()
        {
            var runInSafeMode = MelvitiaConfigurationManager.GetHostExeCurrentConfiguration().AppSettings.Settings["RunInSafeModeSettings"];

            if (runInSafeMode == null)
            {
                return null;
            }

            bool parsedSetting;
            if (!bool.TryParse(runInSafeMode.Value, out parsedSetting))
            {
                return null;
            }

            return parsedSetting;
        }

        public bool RunInSafeMode
        {
            get
            {
                var setting = GetRunInSafeMode();
                // Null falls back to true, so safe mode stays on unless the file says False.
                return setting ?? true;
            }
            set
            {
                var config = MelvitiaConfigurationManager.GetHostExeCurrentConfiguration();
                // Convert.ToString writes True or False, which bool.TryParse accepts regardless of
                // case, so a value written here reads back unchanged.
                var valueString = Convert.ToString(value, CultureInfo.InvariantCulture);

                // Updates the entry in place when it exists; otherwise it adds the entry.
                if (config.AppSettings.Settings["RunInSafeModeSettings"] != null)
                {
                    config.AppSettings.Settings["RunInSafeModeSettings"].Value = valueString;
                }
                else
                {
                    config.AppSettings.Settings.Add("RunInSafeModeSettings", valueString);
                }

                // Modified mode writes only changed settings. RefreshSection then asks
                // ConfigurationManager to drop its cached copy so that later reads reload it.
                config.Save(System.Configuration.ConfigurationSaveMode.Modified);
                System.Configuration.ConfigurationManager.RefreshSection("AppSettings");
            }
        }

        /// <summary>
        /// Example: ipt| iam |IDW yields ipt, iam and IDW, matched without regard to case, so
        /// Contains("IAM") is true. A missing setting yields an empty set, and an empty piece such
        /// as the one in a||b is kept as an empty-string entry.
        /// </summary>
        public static HashSet<string> GetExtensionsRequiringProjectFile()
        {
            IEnumerable<string> extensions = Array.Empty<string>();
            var setting = MelvitiaConfigurationManager.GetAppSetting("Tray.Inventor.ExtensionsRequiringProjectFile");

            // NOTE: If there is no setting then just return an empty list
            if (setting != null)
            {
                extensions = setting.Split('|').Select((e) => e.Trim());
            }
            
            return new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
        }

        public static IEnumerable<string> AlternateAddInPaths
        {
            get
            {
                var alternateAddinPathsSetting = MelvitiaConfigurationManager.GetAppSetting("Core.AlternateAddInPaths");

                // A null setting returns null, which callers can tell apart from the empty list
                // produced when the text holds only separators or blanks.
                if (alternateAddinPathsSetting == null)
                {
                    return null;
                }

                List<string> alternateAddinPathList = new List<string>();
                // Example: C:\A; ;C:\B gives C:\A and C:\B, because pieces are trimmed and then
                // blanks are dropped.
                alternateAddinPathList.AddRange(alternateAddinPathsSetting.Split(';').Select((e) => e.Trim()).Where((p) => !string.IsNullOrEmpty(p)));

                // Returned as a read-only wrapper, so callers cannot add to the list through a
                // cast.
                IEnumerable<string> rv = alternateAddinPathList.AsReadOnly();

                return rv;
            }
        }

        public static TimeSpan AddInProcessStartupTimeout
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.AddInProcessStartupTimeout"), CultureInfo.InvariantCulture);
            }
        }

        public static bool SpecifyInventorProjectFileOnLaunch
        {
            get
            {
                return MelvitiaConfigurationManager.GetAppSettingAs<bool>("Tray.Inventor.SpecifyProjectFileOnLaunch");
            }
        }

        #region Core Item Cache

        public static TimeSpan CoreItemCacheExpiration
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.CoreItemCacheExpiration"), CultureInfo.InvariantCulture);
            }
        }
                
        public static TimeSpan CoreItemCacheIdleThreshold
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("Core.CoreItemCacheIdleThreshold"), CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region FileSystem Monitor

        public static TimeSpan FileSystemMonitorUpdateInterval
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("FileSystemMonitor.AutoUpdateInterval"), CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Application Monitor

        public static TimeSpan ApplicationSourcesUpdateInterval
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("ApplicationMonitor.AutoUpdateInterval"), CultureInfo.InvariantCulture);
            }
        }

        public static TimeSpan AppMonitorProcessMonitorPollInterval
        {
            get
            {
                return TimeSpan.Parse(MelvitiaConfigurationManager.GetAppSetting("ApplicationMonitor.ProcessMonitorPollInterval"), CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Single Sign On

        public static SingleSignOnEnvironment SingleSignOnEnvironment
        {
            get
            {
                var setting = MelvitiaConfigurationManager.GetAppSetting("Tray.SingleSignOn.Environment");
                // Parsing ignores case. Any failure is logged at debug level (skipped when no
                // logger is set) and falls back to Production.
                if (!Enum.TryParse(setting, true, out SingleSignOnEnvironment environment))
                {
                    Logging.Logger?.Log(LogType.Debug, Tags.Configuration, null, "Failed to parse SSO environment setting of {Setting}. Defaulting to production", setting);
                    return SingleSignOnEnvironment.Production;
                }

                return environment;
            }
        }

        #endregion
        
        #region LaunchDarkly

        public static string LaunchDarklyKey
        {
            get
            {
                // Any value starting with develop in any case, such as Development or DEVELOP,
                // selects the Development key; everything else selects Production. The next lookup
                // therefore reads LaunchDarkly.Key.Development or LaunchDarkly.Key.Production.
                var environment = MelvitiaConfigurationManager.GetAppSetting("Tray.Environment.LaunchDarkly")
                    .StartsWith("develop", true, CultureInfo.InvariantCulture)
                        ? "Development"
                        : "Production";

                var ldKey = MelvitiaConfigurationManager.GetAppSetting("LaunchDarkly.Key." + environment);

                // A blank key is replaced with a fixed placeholder string instead of failing, and
                // the substitution is logged at debug level.
                if (string.IsNullOrWhiteSpace(ldKey))
                {
                    ldKey = "Invalid-Key";
                    Logging.Logger?.Log(LogType.Debug, Tags.Configuration, null,
                        "Failed to parse LaunchDarkly key from environment {environment}. Defaulting to dummy key {key}", environment, ldKey);
                }

                return ldKey;
            }
        }
        #endregion

        public static bool DisableProcessWindowsGhosting
        {
            get
            {
                return MelvitiaConfigurationManager.GetAppSettingAs<bool>("Tray.DisableProcessWindowsGhosting");
            }
        }

        #region FAQ Support
        public static string FaqUrl
        {
            get
            {
                // Returned as stored, with no blank check and no default.
                return MelvitiaConfigurationManager.GetAppSetting("Tray.FAQ.Url");
            }
        }

        #endregion
    }
}
