/*
 * Locates and drives three parts of an installed product for a diagnostics tool: a tray
 * application, a file-system-monitor Windows service, and the add-in data source connectors. It
 * also provides two small WPF helpers. Each component class takes the install root folder and
 * resolves its full paths in the constructor. Its ValidatePaths method lets a caller confirm the
 * required files exist before starting, stopping or reconfiguring anything. Tray and service
 * logging switches live in one shared configuration file reached through LoggingConfiguration;
 * each write saves that file and then widens its access for all users. DataSourceConnector reads
 * XML resources embedded in a configs assembly and pairs each settings document with the
 * configuration document its Environment setting names, gathering per-resource exceptions into a
 * returned list instead of throwing.
 */
using ADriveDiagnosticsMode.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;


namespace DesktopConnector.Utilities
{
#pragma warning disable CS1591
    /// <summary>
    /// Resolves the tray executable and its .config inside one install folder, detects whether that
    /// tray is running, starts it, and reads or writes its logging and environment settings.
    /// </summary>
    public class ADrive
    {
        // The tray executable was renamed from AutodeskDrive.Applications.Tray to DesktopConnector.Applications.Tray.
        // Check for the new exe name first and fall back to the old one to stay compatible with old builds.
        private const string _currentTrayExeName = "DesktopConnector.Applications.Tray.exe";
        private const string _oldTrayExeName = "AutodeskDrive.Applications.Tray.exe";

        /// <summary>
        /// Shared by all instances and reassigned by every constructor, so ExeName reports the name
        /// picked by the most recently built instance; before any construction it holds the current
        /// name.
        /// </summary>
        static string _trayExe = _currentTrayExeName;

        public string TrayExeFullPath { get; }
        public string TrayExeConfigFullPath { get; }

        /// <summary>
        /// Prefers the current executable name and switches to the old one only when the current
        /// file is missing and the old file is present. For example, a folder holding only the old
        /// exe yields old-name paths; a folder holding neither keeps current-name paths, so later
        /// checks report the current file as missing.
        /// </summary>
        public ADrive(string rootFolder)
        {
            // Reset first because the static field may still hold the old name chosen by an
            // earlier instance built for a different folder.
            _trayExe = _currentTrayExeName;
            string trayExeConfig = _trayExe + ".config";

            if ((File.Exists(Path.Combine(rootFolder, _trayExe)) == false) &&
                File.Exists(Path.Combine(rootFolder, _oldTrayExeName)))
            {
                _trayExe = _oldTrayExeName;
                trayExeConfig = _trayExe + ".config";
            }

            TrayExeFullPath = Path.Combine(rootFolder, _trayExe);
            TrayExeConfigFullPath = Path.Combine(rootFolder, trayExeConfig);
        }

        /// <summary>
        /// Checks the shared logging config, then the tray exe, then its .config, and stops at the
        /// first absent file, returning it in missingFile; when everything exists it returns true
        /// and missingFile stays empty.
        /// </summary>
        public bool ValidatePaths(out string missingFile)
        {
            missingFile = string.Empty;

            string linklogConfigPath = LoggingConfiguration.GetLoggingConfigurationFileName();
            if (!File.Exists(linklogConfigPath))
            {
                missingFile = linklogConfigPath;
                return false;
            }

            if (!File.Exists(TrayExeFullPath))
            {
                missingFile = TrayExeFullPath;
                return false;
            }

            if (!File.Exists(TrayExeConfigFullPath))
            {
                missingFile = TrayExeConfigFullPath;
                return false;
            }

            return true;
        }

        // Determines which install folder is in use, old Drive 1.0 or new Connector 2.0
        public static string InstallFolder()
        {
            // Get program files folder
            string progfilesfolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // A 32-bit process on 64-bit Windows gets the "(x86)" Program Files folder; stripping
            // the suffix turns "C:\Program Files (x86)" into "C:\Program Files", so both bitnesses
            // look in the same place.
            progfilesfolder = progfilesfolder.Replace(" (x86)", ""); // we want wow6432node.

            // Path for Connector 2.0
            string connectorFolder = Path.Combine(progfilesfolder, "Autodesk", "Desktop Connector");

            // If it does not exist, try Drive 1.0
            if (Directory.Exists(connectorFolder))
            {
                // The newer install folder wins whenever it exists; the older folder is chosen
                // only when the newer one is absent and the older one is present.
                return connectorFolder;
            }

            // Path for Drive 1.0
            string driveFolder = Path.Combine(progfilesfolder, "Autodesk", "Autodesk Drive");

            // Return our current option if neither exists, to minimize issues with admin if not installed yet.
            return Directory.Exists(driveFolder) ? driveFolder : connectorFolder;
        }

        /// <summary>
        /// Returns the shared static name, not this instance's path, so it reflects whichever
        /// folder was resolved last.
        /// </summary>
        public static string ExeName
        {
            get { return _trayExe; }
        }

        /// <summary>
        /// Reads the product version from the file's version resource; any exception, such as a
        /// missing file, is swallowed and an empty string is returned.
        /// </summary>
        public static string VersionString(string fullExePath)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(fullExePath).ProductVersion;
            }
            catch
            {
                /* */
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the ring from the exe's own appSettings, or, when that value is blank, derives
        /// it from the product version. For example, a blank ring with version "2.1.0" gives
        /// "Official", while a blank ring with version "0.9.1" or no version stays null.
        /// </summary>
        public static string RingName(string fullExePath)
        {
            string updateMgrRingName = null;
            try
            {
                // When the key is absent, the indexer yields null and reading Value throws; the
                // catch below then returns null without trying the version fallback.
                updateMgrRingName = ConfigurationManager.OpenExeConfiguration(fullExePath).AppSettings.Settings["UpdateManager.RingName"].Value;
                if (string.IsNullOrWhiteSpace(updateMgrRingName))
                {
                    // Then if it is not set, we will determine the ring based on installer version          
                    string versionString = VersionString(fullExePath);
                    if (!string.IsNullOrWhiteSpace(versionString) &&
                        (! versionString.StartsWith("0")))
                    {
                        updateMgrRingName = "Official";
                    }
                }
            }
            catch
            {/*fail silently*/}
            return updateMgrRingName;
        }

        /// <summary>
        /// Running means a process exists whose name matches the tray exe, either as is or with the
        /// .vshost suffix.
        /// </summary>
        public bool IsRunning()
        {
            Process process = _GetRunningTrayProcess();
            return (process != null);
        }

        /// <summary>
        /// Waits on the first matching process only, for at most msecs milliseconds; it returns at
        /// once when no tray process is found.
        /// </summary>
        public void WaitForExit(int msecs)
        {
            Process process = _GetRunningTrayProcess();
            process?.WaitForExit(msecs);
        }

        // Launches from explorer to properly appear in task bar and do not inherit admin app privileges.
        public void TrayApplicationStart()
        {
            var psi = new ProcessStartInfo();
            psi.FileName = "explorer.exe";
            psi.Arguments = TrayExeFullPath ?? "";
            // Shell execution is needed so explorer.exe is resolved and run by the shell, which
            // then opens the tray path it receives as its argument.
            psi.UseShellExecute = true;
            Process.Start(psi);
        }

        /// <summary>
        /// Returns the first process found by name, trying the plain executable name before the
        /// .vshost variant; it returns null when neither is running.
        /// </summary>
        Process _GetRunningTrayProcess()
        {
            // GetProcessesByName expects the name without ".exe", so a path ending in
            // "Foo.Tray.exe" is searched as "Foo.Tray".
            string trayExe = Path.GetFileNameWithoutExtension(TrayExeFullPath);
            var processes = Process.GetProcessesByName(trayExe);

            if ((processes != null) && (processes.Length > 0))
            {
                return processes[0];
            }

            // Not sure why there are some build of the tray that have this "vshost" extension, but check for it just in case
            processes = Process.GetProcessesByName(trayExe + ".vshost");

            if ((processes != null) && (processes.Length > 0))
            {
                return processes[0];
            }

            return null;
        }

        /// <summary>
        /// Writes the tray enable flag as "True" or "False" together with the level into the shared
        /// logging config, and does nothing when that config cannot be obtained. Both keys must
        /// already exist, since the indexer is read without a null check.
        /// </summary>
        public static void TrayApplicationEnableDiagnostics(bool enable, string logLevel)
        {
            Configuration linkLogConfig = LoggingConfiguration.GetLoggingConfiguration();
            if (linkLogConfig != null)
            {
                linkLogConfig.AppSettings.Settings["Tray.Logging.Enabled"].Value = enable ? "True" : "False";
                linkLogConfig.AppSettings.Settings["Tray.Logging.Level"].Value = logLevel;
                linkLogConfig.Save();
                // Widens access only after Save, so the permission change applies to the file as
                // just written.
                LoggingConfiguration.AllowAllUsersWriteAccessToFile(linkLogConfig.FilePath);
            }
        }

        /// <summary>
        /// Writes to the tray executable's own .config rather than the shared logging file, so the
        /// environment choice travels with that installation.
        /// </summary>
        public void TrayApplicationSwitchEnvironment(string friendlyName, string ssoEnvironment)
        {
            Configuration linkTrayProcessConfig = ConfigurationManager.OpenExeConfiguration(TrayExeFullPath);
            // AddOrUpdateKey creates the key if missing, unlike the diagnostics writers, so a
            // fresh config without these keys still accepts the switch.
            AddOrUpdateKey(linkTrayProcessConfig, "Tray.Environment.FriendlyName", friendlyName);
            AddOrUpdateKey(linkTrayProcessConfig, "Tray.SingleSignOn.Environment", ssoEnvironment);
            linkTrayProcessConfig.Save();
            LoggingConfiguration.AllowAllUsersWriteAccessToFile(linkTrayProcessConfig.FilePath);
        }

        /// <summary>
        /// Overwrites the value when the key is listed in AllKeys and otherwise appends a new
        /// entry; the membership test uses the default case-sensitive string comparison.
        /// </summary>
        private static void AddOrUpdateKey(Configuration configFile, string keyName, string keyValue)
        {
            var containsKey = configFile.AppSettings.Settings.AllKeys.Contains(keyName);
            if (containsKey)
                configFile.AppSettings.Settings[keyName].Value = keyValue;
            else
                configFile.AppSettings.Settings.Add(keyName, keyValue);
        }


        /// <summary>
        /// Returns null rather than throwing when the friendly-name key is absent, thanks to the
        /// null-conditional read.
        /// </summary>
        public string TrayApplicationCurrentEnvironment()
        {
            Configuration verifyTrayConfig = ConfigurationManager.OpenExeConfiguration(TrayExeFullPath);
            return verifyTrayConfig.AppSettings.Settings["Tray.Environment.FriendlyName"]?.Value;
        }

        /// <summary>
        /// Returns null when either the shared config or its level key is missing.
        /// </summary>
        public static string TrayApplicationLogLevel()
        {
            Configuration trayConfig = LoggingConfiguration.GetLoggingConfiguration();
            return trayConfig?.AppSettings.Settings["Tray.Logging.Level"]?.Value;
        }

        /// <summary>
        /// Only a value equal to "True", in any letter case, counts as enabled; a missing key or a
        /// value such as "1" or "yes" gives false.
        /// </summary>
        public static bool TrayApplicationIsDiagnosticsEnabled()
        {
            bool linkLogsEnabled = false;

            Configuration linkTrayLogConfig = LoggingConfiguration.GetLoggingConfiguration();
            string traylogenabled = linkTrayLogConfig?.AppSettings.Settings["Tray.Logging.Enabled"]?.Value;
            if ((traylogenabled != null) && (traylogenabled.Equals("True", StringComparison.OrdinalIgnoreCase)))
            {
                linkLogsEnabled = true;
            }

            return linkLogsEnabled;
        }


    }

    /// <summary>
    /// Locates the file-system-monitor service, its admin app and its config under the install
    /// root, stops or starts the service through that admin app, and manages the service's logging
    /// keys in the shared logging file.
    /// </summary>
    public class FsmService
    {
        public enum Action
        {
            Start,
            Stop
        }

        /// <summary>
        /// These relative paths are appended to the root folder in the constructor, so all three
        /// files are expected inside the FSM_WindowsService subfolder.
        /// </summary>
        static readonly string _fsmServiceExe = @"FSM_WindowsService\FileSystemMonitor.WindowsService.exe";
        static readonly string _fsmServiceExeConfig = _fsmServiceExe + ".config";
        static readonly string _adminAppExe = @"FSM_WindowsService\FileSystemMonitor.WindowsService.AdminApp.exe";

        readonly string _adminAppExeFullPath;
        readonly string _fsmServiceExeFullPath;
        readonly string _fsmServiceExeConfigFullPath;

        public FsmService(string rootFolder)
        {
            _adminAppExeFullPath = Path.Combine(rootFolder, _adminAppExe);
            _fsmServiceExeFullPath = Path.Combine(rootFolder, _fsmServiceExe);
            _fsmServiceExeConfigFullPath = Path.Combine(rootFolder, _fsmServiceExeConfig);
        }

        /// <summary>
        /// Checks the shared logging config, the admin app, the service exe and its config in that
        /// order, reporting the first missing path in missingFile.
        /// </summary>
        public bool ValidatePaths(out string missingFile)
        {
            missingFile = string.Empty;

            string linklogConfigPath = LoggingConfiguration.GetLoggingConfigurationFileName();
            if (!File.Exists(linklogConfigPath))
            {
                missingFile = linklogConfigPath;
                return false;
            }

            if (!File.Exists(_adminAppExeFullPath))
            {
                missingFile = _adminAppExeFullPath;
                return false;
            }

            if (!File.Exists(_fsmServiceExeFullPath))
            {
                missingFile = _fsmServiceExeFullPath;
                return false;
            }

            if (!File.Exists(_fsmServiceExeConfigFullPath))
            {
                missingFile = _fsmServiceExeConfigFullPath;
                return false;
            }

            return true;
        }

        // calling this with Start will launch from explorer to properly appear in task bar and do not inherit admin app privileges.
        // calling this with the Stop parameter will launch an elevated process to call then admin app to stop the FSM service providing the user will provide credentials
        public void SetStatus(Action action)
        {
            // Stop does something only when a process with the service's executable name is
            // running. It then runs the admin app with the "runas" verb, which asks Windows for
            // elevation, and waits for that app to exit.
            if (Action.Stop == action)
            {

                // only stop the fsm service if it is running
                var sp = Process.GetProcessesByName("FileSystemMonitor.WindowsService");
                if (sp != null && sp.Length > 0)
                {
                    var psi = new ProcessStartInfo();
                    psi.FileName = _adminAppExeFullPath;
                    psi.Arguments = "/Stop:FileSystemMonitorService";
                    psi.UseShellExecute = true;
                    psi.Verb = "runas";
                    var p = Process.Start(psi);

                    // Exited is raised only when EnableRaisingEvents is true, so this must be set
                    // for the completion source below to be signalled.
                    p.EnableRaisingEvents = true;

                    // The completion source turns the Exited event into a Task, so it can be raced
                    // against a 20000 ms delay with WaitAny.
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<object>();
                    p.Exited += (s, e) =>
                    {
                        tcs.SetResult(null);
                    };
                    var task = tcs.Task;

                    // Waiting for 20 seconds max to not forever stay on if process fails..
                    System.Threading.Tasks.Task.WaitAny(task, System.Threading.Tasks.Task.Delay(20000));
                    // The task finishes only if Exited fired within the 20 seconds, so a timeout
                    // throws here. Success means the admin app exited in time; its exit code is
                    // not examined.
                    if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        throw new Exception("Failed to stop the FSM.");
                    }
                }

            }
            else
            {
                // Start launches the admin app directly with the start argument and no verb, so no
                // elevation is requested, and it returns without waiting for the app or checking a
                // result.
                var psi = new ProcessStartInfo();
                psi.FileName = _adminAppExeFullPath;
                psi.Arguments = "/Start:FileSystemMonitorService";
                Process.Start(psi);
            }
        }

        /// <summary>
        /// Writes three keys to the shared logging config: the enable flag, the level, and the
        /// filter-driver-messages flag, which simply mirrors the enable flag. It does nothing when
        /// the config is unavailable, and each key must already exist.
        /// </summary>
        public static void EnableDagnostics(bool enable, string logLevel)
        {
            Configuration linkFsmLogConfig = LoggingConfiguration.GetLoggingConfiguration();
            if (linkFsmLogConfig != null)
            {
                linkFsmLogConfig.AppSettings.Settings["FSM.Logging.Enabled"].Value = enable ? "True" : "False";
                linkFsmLogConfig.AppSettings.Settings["FSM.Logging.Level"].Value = logLevel;
                linkFsmLogConfig.AppSettings.Settings["FSM.Logging.SendFilterDriverMessagesToViewer"].Value = enable ? "True" : "False";
                linkFsmLogConfig.Save();
                LoggingConfiguration.AllowAllUsersWriteAccessToFile(linkFsmLogConfig.FilePath);
            }
        }

        /// <summary>
        /// Reports enabled if either the FSM enable flag or the filter-driver-messages flag reads
        /// "True", in any case. A file where someone set just one of them still counts as enabled.
        /// </summary>
        public static bool IsDiagnosticsEnabled()
        {
            bool fsmLogsEnabled = false;
            // All logging is controlled from same file, using link logs file.
            Configuration fsmLogConfig = LoggingConfiguration.GetLoggingConfiguration();
            if (fsmLogConfig != null)
            {
                string fsmAppLogsEnabled = fsmLogConfig.AppSettings.Settings["FSM.Logging.Enabled"]?.Value;
                if ((fsmAppLogsEnabled != null) && (fsmAppLogsEnabled.Equals("True", StringComparison.OrdinalIgnoreCase)))
                {
                    fsmLogsEnabled = true;
                }

                if (!fsmLogsEnabled)
                {
                    string fsmKernellLogsEnabled = fsmLogConfig.AppSettings.Settings["FSM.Logging.SendFilterDriverMessagesToViewer"]?.Value;
                    if ((fsmKernellLogsEnabled != null) && (fsmKernellLogsEnabled.Equals("True", StringComparison.OrdinalIgnoreCase)))
                    {
                        fsmLogsEnabled = true;
                    }
                }
            }

            return fsmLogsEnabled;
        }

        /// <summary>
        /// Returns null when the shared config or its FSM level key is missing.
        /// </summary>
        public static string FsmApplicationLogLevel()
        {
            Configuration fsmConfig = LoggingConfiguration.GetLoggingConfiguration();
            return fsmConfig?.AppSettings.Settings["FSM.Logging.Level"]?.Value;
        }


    }

    /// <summary>
    /// Represents one add-in folder under the install root. It loads the add-in's configs assembly
    /// to list the environments it embeds, reads the add-in's current Settings.xml, optionally
    /// backing it up first, and writes chosen settings and configuration files back to disk.
    /// </summary>
    public class DataSourceConnector
    {
        /// <summary>
        /// Starts as the relative "AddIns\" prefix; the constructor appends the add-in folder name
        /// to it.
        /// </summary>
        readonly string _dscRoot = @"AddIns\";
        readonly string _dscSettingsXML = string.Empty;
        readonly string _dscRootFullPath;
        readonly string _dscSettingsXMLFullPath;
        readonly string _dscSettingsXMLFullPathBak;
        readonly string _dscConfigsDllFullPath;
        const string _wipDmProvider_AddinFolderName = "WIPDMProvider";
        static readonly string _providerConfigsDll = "DscConfigs.dll";

        readonly bool _writeAdWebServicesConfigFile;
        /// <summary>
        /// Both caches are filled lazily by the helpers below and then reused for every resource
        /// scan on this instance.
        /// </summary>
        System.Reflection.Assembly _providerAssem;
        List<string> _getManifestResourceNames;

        /// <summary>
        /// Builds every path from the root and add-in folder. For example, addinFolder "X" gives
        /// Name "AddIns\X", a settings path root\AddIns\X\Settings.xml, and a configs DLL at
        /// root\AddIns\X\DscConfigs.dll. The backup path is root\AddIns\X\Settings.xml.bak when
        /// saveBackupSettings is true and null otherwise.
        /// </summary>
        public DataSourceConnector(string rootFolder, string addinFolder, bool saveBackupSettings, bool writeAdWebServicesConfigFile)
        {
            _dscRoot += addinFolder;
            Name = _dscRoot;
            _dscSettingsXML = _dscSettingsXML + _dscRoot + @"\" + @"Settings.xml";
            _writeAdWebServicesConfigFile = writeAdWebServicesConfigFile;


            FileInfo thisAssem = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            _dscConfigsDllFullPath = Path.Combine(rootFolder, _dscRoot, _providerConfigsDll);
            // Only the WIPDMProvider folder, matched case-insensitively, falls back to a
            // DscConfigs.dll beside the executing assembly when the add-in folder has none.
            if (!File.Exists(_dscConfigsDllFullPath) && addinFolder.Equals(_wipDmProvider_AddinFolderName, StringComparison.OrdinalIgnoreCase))
            {
                _dscConfigsDllFullPath = Path.Combine(thisAssem.Directory.FullName, _providerConfigsDll);
            }

            _dscRootFullPath = Path.Combine(rootFolder, _dscRoot);
            _dscSettingsXMLFullPath = Path.Combine(rootFolder, _dscSettingsXML);
            _dscSettingsXMLFullPathBak = saveBackupSettings ? _dscSettingsXMLFullPath + ".bak" : null;
        }

        public string Name { get; private set; }
        /// <summary>
        /// Static fallback assembly that any caller may set; it is used only for the WIPDMProvider
        /// add-in when no configs DLL file exists at the resolved path.
        /// </summary>
        public static System.Reflection.Assembly LocalFusionConnectorDscConfigsAssembly { get; set; }

        public string SettingsXmlFullPath
        {
            get { return _dscSettingsXMLFullPath; }
        }

        /// <summary>
        /// Checks the add-in folder first and then Settings.xml; the configs DLL is not part of
        /// this check.
        /// </summary>
        public bool ValidatePaths(out string missingFile)
        {
            missingFile = string.Empty;

            if (!Directory.Exists(_dscRootFullPath))
            {
                missingFile = _dscRootFullPath;
                return false;
            }

            if (!File.Exists(_dscSettingsXMLFullPath))
            {
                missingFile = _dscSettingsXMLFullPath;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites Settings.xml with the given document. When the constructor flag is set, it
        /// also writes the paired configuration text into the add-in folder under its
        /// resource-derived file name, so envDoc must be non-null in that case.
        /// </summary>
        public void WriteToDisk(XmlDocument newSettingsDoc, SettingsEnvironmentDocument envDoc)
        {
            newSettingsDoc.Save(_dscSettingsXMLFullPath);
            if (_writeAdWebServicesConfigFile)
            {
                var configEnv = envDoc.AdWebServicesCfgEnvDocument;
                if (configEnv != null)
                {
                    var configurations = configEnv.Document;
                    var fileName = configEnv.FileName;
                    File.WriteAllText(Path.Combine(_dscRootFullPath, fileName), configurations);
                }
            }
        }

        /// <summary>
        /// Loads the configs DLL from disk when it exists, otherwise uses the shared static
        /// assembly for WIPDMProvider folders. A non-null result is cached, while a null result is
        /// retried on the next call.
        /// </summary>
        System.Reflection.Assembly _GetProviderConfigsAssembly()
        {
            // We want an AddIn's configs and not the Tray's configs when UI controls are in the same
            // AddIn assembly as the configs.
            if (_providerAssem == null)
            {
                if (File.Exists(_dscConfigsDllFullPath))
                {
                    _providerAssem = System.Reflection.Assembly.LoadFile(_dscConfigsDllFullPath);
                }
                else if ((LocalFusionConnectorDscConfigsAssembly != null) &&
                        (_dscRoot.IndexOf(_wipDmProvider_AddinFolderName, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    // This is special hack as wip provider has resources in the shared DscConfigs.dll 
                    _providerAssem = LocalFusionConnectorDscConfigsAssembly;
                }
            }
            return _providerAssem;
        }

        /// <summary>
        /// Caches the resource names on first use. When no assembly was found, an empty list is
        /// cached, so later calls keep returning it even if an assembly becomes available.
        /// </summary>
        List<string> _GetManifestResourceNames()
        {
            if (_getManifestResourceNames == null)
            {
                _getManifestResourceNames = new List<string>();
                var getManifestResourceNames = _GetProviderConfigsAssembly()?.GetManifestResourceNames();
                if (getManifestResourceNames != null)
                {
                    _getManifestResourceNames = new List<string>(getManifestResourceNames);
                }
            }
            return _getManifestResourceNames;
        }

        /// <summary>
        /// Builds one configuration document per embedded resource whose name starts with either
        /// configuration prefix. A failing resource adds its exception to the list and the scan
        /// moves on, so the caller gets every valid document plus every error.
        /// </summary>
        List<Exception> GetAllConfigurationsEnvironments(out List<AdWebServicesConfigurationsEnvironmentDocument> environments)
        {
            environments = new List<AdWebServicesConfigurationsEnvironmentDocument>();
            var exceptions = new List<Exception>();

            try
            {
                var providerAssem = _GetProviderConfigsAssembly();

                if (providerAssem != null)
                {
                    foreach (var resource in _GetManifestResourceNames())
                    {
                        try
                        {
                            if (resource.StartsWith(@"DscConfigs.XML.AdWebservicesURLs", StringComparison.OrdinalIgnoreCase)
                                || resource.StartsWith(@"DscConfigs.XML.configurations", StringComparison.OrdinalIgnoreCase)
                                )
                            {
                                using (StreamReader rdr = new StreamReader(providerAssem.GetManifestResourceStream(resource)))
                                {
                                    string document = rdr.ReadToEnd();

                                    // Strips the resource prefix to get the file name. For
                                    // example, "DscConfigs.XML.configurations-Test.xml" becomes
                                    // "configurations-Test.xml" and then the name
                                    // "configurations-Test".
                                    var fileName = resource.Replace("DscConfigs.XML.", "");

                                    var envName = Path.GetFileNameWithoutExtension(fileName);
                                    var _envInNameIndex = envName.IndexOf('-');
                                    // Keeps the text after the first hyphen only when the hyphen
                                    // is neither the first nor the last character, so
                                    // "configurations-Test" becomes "Test" while a leading or
                                    // trailing hyphen keeps the whole name.
                                    if (_envInNameIndex > 0 && envName.Length > _envInNameIndex + 1)
                                    {
                                        envName = envName.Substring(_envInNameIndex + 1);
                                    }
                                    // A bare base name with no environment suffix is treated as
                                    // the Production environment.
                                    if (envName.Equals("AdWebservicesURLs", StringComparison.OrdinalIgnoreCase) || envName.Equals("configurations", StringComparison.OrdinalIgnoreCase))
                                    {
                                        envName = "Production";
                                    }

                                    var envDoc = new AdWebServicesConfigurationsEnvironmentDocument(envName, document, fileName);

                                    // Check for dupes
                                    if (environments.Contains(envDoc))
                                    {
                                        throw new Exception("Duplicate configuration file found. " + resource);
                                    }

                                    environments.Add(envDoc);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            exceptions.Add(exception);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exceptions.Add(exception);
            }

            return exceptions;
        }



        /// <summary>
        /// Makes a one-time backup copy of Settings.xml when a backup path is configured and the
        /// settings exist. An existing backup is never overwritten, so it keeps the earliest
        /// contents seen. The load then throws if the file is missing or malformed.
        /// </summary>
        public XmlDocument GetCurrentSettingsDocument()
        {
            if (!string.IsNullOrEmpty(_dscSettingsXMLFullPathBak) && File.Exists(SettingsXmlFullPath))
            {
                if (!File.Exists(_dscSettingsXMLFullPathBak))
                {
                    File.Copy(SettingsXmlFullPath, _dscSettingsXMLFullPathBak);
                }
            }

            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(SettingsXmlFullPath);
            return xdoc;
        }

        /// <summary>
        /// Matches an Env attribute equal to true.ToString(), which is "True", ignoring case, so
        /// "true" and "TRUE" qualify; a node without Env does not.
        /// </summary>
        public static bool IsXmlNodeAnEnvSetting(XmlNode node)
        {
            return (node.Attributes["Env"] != null) &&
                   node.Attributes["Env"].Value.Equals(true.ToString(), StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Returns Key to Value pairs from every Setting element, or only the Env-flagged ones.
        /// Keys are compared case-insensitively, so two settings whose keys differ only in case
        /// make Add throw. A null document gives an empty dictionary, and every selected node needs
        /// both Key and Value attributes.
        /// </summary>
        public static Dictionary<string, string> GetEnvironmentSettingsDictionary(XmlDocument doc, bool environmentSettingsOnly)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (doc == null)
            {
                return settings;
            }

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);    //Create XMLNameSpace with the namespace in the document ("ns", only needed if namespace, not just node names)
            nsmgr.AddNamespace("ns", "http://schemas.autodesk.com/dls/pdm/WipProviderConfig/2015-05-10");
            XmlNodeList nodes = doc.GetElementsByTagName("Setting");

            foreach (XmlNode node in nodes)
            {
                bool validNode = !environmentSettingsOnly || IsXmlNodeAnEnvSetting(node);
                if (validNode)
                {
                    string k = node.Attributes["Key"].Value;
                    string v = node.Attributes["Value"].Value;
                    settings.Add(k, v);
                }
            }

            return settings;
        }

        /// <summary>
        /// Returns the document's own Setting nodes rather than copies, so edits through the
        /// returned list change the document; unlike the dictionary variant, it does not accept a
        /// null document.
        /// </summary>
        public static List<XmlNode> GetEnvironmentSettingsXmlNodes(XmlDocument doc, bool environmentSettingsOnly)
        {
            XmlNodeList allNodes = doc.GetElementsByTagName("Setting");
            List<XmlNode> settingsNodes = new List<XmlNode>();

            foreach (XmlNode node in allNodes)
            {
                bool validNode = !environmentSettingsOnly || IsXmlNodeAnEnvSetting(node);
                if (validNode)
                {
                    settingsNodes.Add(node);
                }
            }

            return settingsNodes;
        }

        /// <summary>
        /// Starts from the configuration scan's exceptions and adds one per failing settings
        /// resource. For each settings resource it requires a non-blank value for the key checked
        /// first, which becomes the environment name, and a non-blank Environment value that must
        /// match a configuration document's environment. For example, Environment "Test" pairs with
        /// the document loaded from configurations-Test.xml.
        /// </summary>
        public List<Exception> GetAllSettingsEnvironments(out List<SettingsEnvironmentDocument> environments)
        {
            environments = new List<SettingsEnvironmentDocument>();

            List<AdWebServicesConfigurationsEnvironmentDocument> confDocs = null;
            var exceptions = GetAllConfigurationsEnvironments(out confDocs);

            try
            {
                var providerAssem = _GetProviderConfigsAssembly();

                if (providerAssem != null)
                {
                    foreach (var resource in _GetManifestResourceNames())
                    {
                        try
                        {
                            if (resource.StartsWith(@"DscConfigs.XML.settings", StringComparison.OrdinalIgnoreCase))
                            {
                                using (StreamReader rdr = new StreamReader(providerAssem.GetManifestResourceStream(resource)))
                                {
                                    XmlDocument xml = new XmlDocument();
                                    xml.LoadXml(rdr.ReadToEnd());

                                    XmlNodeList nodes = xml.GetElementsByTagName("Setting");
                                    if (nodes == null)
                                    {
                                        throw new Exception(resource + " contains zero Settings");
                                    }

                                    List<XmlNode> nodelist = new List<XmlNode>();
                                    foreach (XmlNode n in nodes)
                                    {
                                        nodelist.Add(n);
                                    }

                                    string environment = string.Empty;
                                    // Deferred queries that read every node's Key attribute when
                                    // enumerated; a Setting without Key throws and fails only this
                                    // resource.
                                    var envSettings = from n in nodelist
                                                      where n.Attributes["Key"].Value.Equals("FusionDriveEnvironment", StringComparison.OrdinalIgnoreCase)
                                                      select n;

                                    if (envSettings == null || !envSettings.Any())
                                    {
                                        throw new Exception(resource + " does not contain an Setting for FusionDriveEnvironment");
                                    }

                                    var env = envSettings.First();
                                    environment = env.Attributes["Value"].Value;

                                    if (string.IsNullOrWhiteSpace(environment))
                                    {
                                        throw new Exception(resource + " does not contain a Value for FusionDriveEnvironment Setting");
                                    }


                                    // Fusion Connector switches the configurations files by setting the Environment value to 
                                    // point to the right URL. i.e. PROD, STG_CLOUD, INT_CLOUD, DEVMANE, etc.
                                    string adWebServicesEnvName = string.Empty;
                                    var awsSettings = from n in nodelist
                                                      where n.Attributes["Key"].Value.Equals("Environment", StringComparison.OrdinalIgnoreCase)
                                                      select n;

                                    if (awsSettings == null || !awsSettings.Any())
                                    {
                                        throw new Exception(resource + " does not contain an Setting for Environment");
                                    }

                                    env = awsSettings.First();
                                    adWebServicesEnvName = env.Attributes["Value"].Value;

                                    if (string.IsNullOrWhiteSpace(adWebServicesEnvName))
                                    {
                                        throw new Exception(resource + " does not contain a Value for Environment Setting");
                                    }

                                    // Matching is case-insensitive, and when several configuration
                                    // documents qualify the first in scan order is used.
                                    var environmentConfig = from n in confDocs
                                                            where n.Environment.Equals(adWebServicesEnvName, StringComparison.OrdinalIgnoreCase)
                                                            select n;
                                    if (environmentConfig == null || !environmentConfig.Any())
                                    {
                                        throw new Exception(resource + " contains a Setting for Environment (" + adWebServicesEnvName + ") that does not match any of the configurations.");
                                    }

                                    var envConfigDoc = environmentConfig.First();
                                    var envDoc = new SettingsEnvironmentDocument(environment, xml, envConfigDoc);

                                    // Check for dupes
                                    if (environments.Contains(envDoc))
                                    {
                                        throw new Exception("Duplicate settings file found with FusionDriveEnvironment=" + environment + ". Resource=" + resource);
                                    }

                                    environments.Add(envDoc);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            exceptions.Add(exception);
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                exceptions.Add(exception);
            }

            return exceptions;
        }

        /// <summary>
        /// Holds one embedded configuration resource's text, its environment name and the file name
        /// used when writing it to disk. Equality compares only Environment, ignoring case, which
        /// is what the duplicate check depends on.
        /// </summary>
        public class AdWebServicesConfigurationsEnvironmentDocument
        {
            public AdWebServicesConfigurationsEnvironmentDocument(string env, string doc, string fileName)
            {
                Environment = env;
                Document = doc;
                FileName = fileName;
            }

            public string Environment { get; private set; }
            public string Document { get; private set; }
            public string FileName { get; private set; }

            public override bool Equals(object obj)
            {
                var objDoc = obj as AdWebServicesConfigurationsEnvironmentDocument;
                if (objDoc == null)
                {
                    return false;
                }

                return objDoc.Environment.Equals(Environment, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                return Environment.GetHashCode();
            }
        }

        /// <summary>
        /// Pairs a settings XML document and its environment name with the configuration document
        /// it references. Equality compares only Environment, ignoring case, which drives the
        /// duplicate check in GetAllSettingsEnvironments.
        /// </summary>
        public class SettingsEnvironmentDocument
        {
            public SettingsEnvironmentDocument(string env, XmlDocument doc, AdWebServicesConfigurationsEnvironmentDocument cfgDoc)
            {
                Environment = env;
                Document = doc;
                AdWebServicesCfgEnvDocument = cfgDoc;
            }

            public string Environment { get; private set; }
            public XmlDocument Document { get; private set; }
            public AdWebServicesConfigurationsEnvironmentDocument AdWebServicesCfgEnvDocument { get; private set; }

            public override bool Equals(object obj)
            {
                var objDoc = obj as SettingsEnvironmentDocument;
                if (objDoc == null)
                {
                    return false;
                }

                return objDoc.Environment.Equals(Environment, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                return Environment.GetHashCode();
            }
        }
    }

#pragma warning restore CS1591
    /// <summary>
    /// Lets a WPF visual be passed to Windows Forms APIs that expect an IWin32Window owner, by
    /// wrapping the native window handle of the visual's HwndSource.
    /// </summary>
    public static class WpfExtensions
    {
        /// <summary>
        /// Minimal holder exposing a raw window handle through the Windows Forms interface; the
        /// explicit implementation makes Handle visible only through that interface.
        /// </summary>
        private sealed class OldWindow : System.Windows.Forms.IWin32Window
        {
            private readonly IntPtr _handle;

            public OldWindow(IntPtr handle)
            {
                _handle = handle;
            }

            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }
        }

        /// <summary>
        /// Get an <seealso cref="System.Windows.Forms.IWin32Window" /> interface from any Visual.
        /// </summary>
        public static System.Windows.Forms.IWin32Window GetIWin32Window(this System.Windows.Media.Visual visual)
        {
            var source = System.Windows.PresentationSource.FromVisual(visual) as System.Windows.Interop.HwndSource;

            return new OldWindow((source as System.Windows.Interop.HwndSource).Handle);
        }
    }

    /// <summary>
    /// Shows the WPF wait cursor for the life of a using block. Dispose restores whatever override
    /// was active before, so nested instances unwind back to the outer cursor in reverse order.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly System.Windows.Input.Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = System.Windows.Input.Mouse.OverrideCursor;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        }

        public void Dispose()
        {
            System.Windows.Input.Mouse.OverrideCursor = _previousCursor;
        }
    }

}
