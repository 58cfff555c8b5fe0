using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Branding.Properties;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Utils;
using Serilog.Events;
using File = System.IO.File;

namespace Melvitia.Applications.Tray.Utilities
{
	/// <summary>
	/// Retrieves and processes configuration settings.
	/// </summary>
	public class TrayConfigurationSettings
	{
		/// <summary>
		/// The singleton is built on first access to Instance, and the constructor reads many
		/// settings eagerly, so a malformed setting surfaces there rather than at a later call
		/// site.
		/// </summary>
		private static readonly Lazy<TrayConfigurationSettings> _lazy = new(() => new TrayConfigurationSettings());
		
		/// <summary>
		/// This is never assigned in the shown code, so it stays false, and the DebugOnly branch of
		/// IsFileLoggingEnabled cannot turn logging on.
		/// </summary>
		private readonly bool _isRunningDebug;
		
		/// <summary>
		/// True if file logging is enabled.
		/// </summary>
		private bool? _isFileLoggingEnabled;

		/// <summary>
		/// The LogLevel is determined from the LoggingConfig.xml configuration.
		/// </summary>
		private LogEventLevel? _logLevel;

		private TrayConfigurationSettings()
		{
			// Each discard forces the getter to run once at construction so that any side effect
			// happens up front. For AppStartTrackingFile and FailureLogDirectory that includes
			// creating the folder, because createPath is true.
			_ = Resources.ProductName;
			_ = AppStartTrackingFile;
			_ = HelpFile;
			_ = GettingStartedHelpUrl;
			_ = DmProcessViewerExe;
			_ = DiagnosticsExe;
			_ = FailureLogDirectory;
			_ = CultureFormat;
			_ = CultureLanguage;
			_ = EnableShiftRightClickTrayMenu;
			_ = AlwaysShowUpdateStatus;
			_ = UseOutOfProcessInteractiveHandler;
			// This is called for its side effect only, and the returned path is ignored here.
			GetProcessBasedTemporaryWorkingDirectory();
			_ = UpdateInterval;
			_ = UpdateFileUri;
		}

		public static TrayConfigurationSettings Instance => _lazy.Value;

		/// <summary>
		/// False means the folder is not created on read, unlike the logging directories.
		/// </summary>
		public static FolderPath ApplicationDataDirectory => GetExpandedFolderPathFromAppSetting("Tray.ApplicationDataDirectory", false);

		public static FolderPath NamespaceExtensionRootDirectory => GetExpandedFolderPathFromAppSetting("Tray.NamespaceExtensionRootDirectory");

		/// <summary>
		/// Gets the Application Starts Tracking file location used by CDCViewer
		/// </summary>
		public static string AppStartTrackingFile => GetExpandedPathFromAppSetting("Tray.ApplicationStarts.TrackingFile", true);

		public static string HelpFile => GetAppSetting("Tray.Help.Url");

		public static string FaqUrl => GetAppSetting("Tray.FAQ.Url");

		public static string GettingStartedHelpUrl => GetAppSetting("Tray.GettingStarted.Help.Url");

		public static string SendFeedbackUserVoicePageUrl => GetAppSetting("Tray.SendFeedback.UserVoicePage.Url");

		/// <summary>
		/// Contains the URL to open a page that allows the user to read the CDC (Tray and DM Lib) Privacy Policy
		/// </summary>
		public static string TrayPrivacyPolicyUrl => GetAppSetting("Tray.PrivacyPolicy.Url");

		/// <summary>
		/// Gets the DM Process Viewer executable that can be shown through the tray application.
		/// </summary>
		public static string DmProcessViewerExe => GetExpandedPathFromAppSetting("Tray.Utils.DMProcessViewerExe");

		public static string DiagnosticsExe => GetExpandedPathFromAppSetting("Tray.Utils.DiagnosticsExe");

		/// <summary>
		/// A missing or non-boolean value yields false. It never throws.
		/// </summary>
		public static bool EnableShiftRightClickTrayMenu => ExeConfigurationManager.TryGetAppSetting("Tray.Menu.EnableShiftRightClick", out bool result) && result;

		public static string LoggingConfigFile => GetExpandedPathFromAppSetting("Tray.Logging.Config", true);

		public static string LogFilesDirectory => GetExpandedPathFromAppSetting("Tray.Logging.LogFiles", true);

		public static string FailureLogDirectory => GetExpandedPathFromAppSetting("Tray.Logging.FailuresDirectory", true);

		/// <summary>
		/// The default is used only when the key is absent. Environment variables such as
		/// LocalAppData are expanded by the helper.
		/// </summary>
		public static string DiagnosticLogsDirectory => GetExpandedPathFromAppSetting("Tray.Logging.DiagnosticLogsDirectory", false, "%LocalAppData%\\ExampleVendor\\Desktop Connector Diagnostics");

		/// <summary>
		/// This throws if the key is missing or not a valid TimeSpan, because
		/// GetAppSetingAsTimeSpan uses Parse rather than TryParse.
		/// </summary>
		public static TimeSpan GoogleAnalyticsShutdownWaitTime => GetAppSetingAsTimeSpan("Tray.Logging.GoogleAnalyticsShutdownWaitTime");

		public static bool UseOutOfProcessInteractiveHandler => ExeConfigurationManager.TryGetAppSetting("Tray.UseOutOfProcessInteractiveHandler", out bool result) && result;

		public static string CultureFormat => GetAppSetting("Tray.Culture.Format");

		public static string CultureLanguage => GetAppSetting("Tray.Culture.Language");

		/// <summary>
		/// This returns null for an empty, whitespace or relative value. Only an absolute URI is
		/// accepted, so "updates/file.xml" yields null.
		/// </summary>
		public static Uri UpdateFileUri
		{
			get
			{
				var updateFileUrl = GetAppSetting("UpdateManager.UpdateFileUrl");
				if (!string.IsNullOrWhiteSpace(updateFileUrl) && Uri.TryCreate(updateFileUrl, UriKind.Absolute, out var updateUri))
				{
					return updateUri;
				}
				return null;
			}
		}

		/// <summary>
		/// This returns null when the setting is missing or not an integer. The invariant culture
		/// keeps parsing independent of the user's locale.
		/// </summary>
		public static int? UpdateInterval
		{
			get
			{
				int? result = null;
				var updateIntervalSetting = GetAppSetting("UpdateManager.UpdateInterval");
				if (!string.IsNullOrWhiteSpace(updateIntervalSetting) && int.TryParse(updateIntervalSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out int updateInterval))
				{
					result = updateInterval;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets the selected Environment name from the internal.app.config.
		/// </summary>
		internal static string SingleSignOnEnvironment => GetAppSetting("Tray.SingleSignOn.Environment");

		/// <summary>
		/// Gets the friendly name associated with the <see cref="SingleSignOnEnvironment"/>
		/// </summary>
		internal static string EnvironmentFriendlyName => GetAppSetting("Tray.Environment.FriendlyName");

		/// <summary>
		/// Gets the hostname for the FileTransferUtility (Signed Url Retrieval) service for the selected
		/// environment in the internal.app.config
		/// </summary>
		internal static string DirectS3ApiBase => GetEnvironmentBasedSetting("FileTransferUtility.DirectS3ApiBase.");

		/// <summary>
		/// Gets the path to the FileTransferUtility (Signed Url Retrieval) service for the selected
		/// environment in the internal.app.config
		/// </summary>
		internal static string DirectS3ApiPath => GetEnvironmentBasedSetting("FileTransferUtility.DirectS3ApiPath.");

		/// <summary>
		/// Gets the hostname for the ForgeDm service for the selected environment in the internal.app.config
		/// </summary>
		internal static string ForgeDmApiHost => GetEnvironmentBasedSetting("ForgeDm.Client.Host.");

		/// <summary>
		/// Gets the path to the Forge Data Management service for the selected environment in the internal.app.config
		/// </summary>
		internal static string ForgeDmApiPath => GetEnvironmentBasedSetting("ForgeDm.Client.Path.");

		/// <summary>
		/// Gets the hostname for the CommonWorkspace.RestApi Api for the selected environment found in the internal app.config
		/// </summary>
		internal static string CommonWorkspaceHost => GetEnvironmentBasedSetting("CommonWorkspace.Client.Host.");

		/// <summary>
		/// Gets the relative path for the CommonWorkspace API for the selected environment found in the internal app.config
		/// </summary>
		internal static string CommonWorkspacePath => GetEnvironmentBasedSetting("CommonWorkspace.Client.Path.");

		/// <summary>
		/// Gets the hostname for the L2FS Api for the selected environment found in the internal app.config
		/// </summary>
		internal static string L2FSHost => GetEnvironmentBasedSetting("L2FS.Client.Host.");

		/// <summary>
		/// Gets the relative path for the L2FS API for the selected environment found in the internal app.config
		/// </summary>
		internal static string L2FSPath => GetEnvironmentBasedSetting("L2FS.Client.Path.");

		/// <summary>
		/// Gets the hostname for the Derivative service for the selected environment in the internal.app.config
		/// </summary>
		internal static string DerivativeHost => GetEnvironmentBasedSetting("Derivative.Client.Host.");

		/// <summary>
		/// Gets the path to the Derivative service for the selected
		/// environment in the internal.app.config
		/// </summary>
		internal static string DerivativePath => GetEnvironmentBasedSetting("Derivative.Client.Path.");

		/// <summary>
		/// Gets the Model Derivative path of each region for the selected environment in the internal.app.config
		/// </summary>
		internal static string ModelDerivativePathUS => GetEnvironmentBasedSetting("ModelDerivative.Client.Path.US.");

		internal static string ModelDerivativePathEmea => GetEnvironmentBasedSetting("ModelDerivative.Client.Path.EMEA.");

		internal static string ModelDerivativePathAus => GetEnvironmentBasedSetting("ModelDerivative.Client.Path.AUS.");

		/// <summary>
		/// Used to get the storage service hostname for the selected environment
		/// </summary>
		internal static string StorageApiHost => GetEnvironmentBasedSetting("Storage.Client.Host.");

		/// <summary>
		/// Used to get the storage service path for the selected environment
		/// </summary>
		internal static string StorageApiPath => GetEnvironmentBasedSetting("Storage.Client.Path.");

		/// <summary>
		/// Used to get the filesync host name for the selected environment
		/// </summary>
		internal static string FileSyncApiHost => GetEnvironmentBasedSetting("FileSync.Client.Host.");

		/// <summary>
		/// Used to get the filesync path for the selected environment
		/// </summary>
		internal static string FileSyncApiPath => GetEnvironmentBasedSetting("FileSync.Client.Path.");

		/// <summary>
		/// Used to get the Acc host prefix
		/// </summary>
		internal static string AccProjectHostPrefix => GetEnvironmentBasedSetting("Forma.AccProjectHostPrefix.");

		/// <summary>
		/// Used to get the activity service hostname for the selected environment
		/// </summary>
		internal static string ActivityServiceHost => GetEnvironmentBasedSetting("ActivityService.Client.Host.");

		/// <summary>
		/// Used to get the activity service path for the selected environment
		/// </summary>
		internal static string ActivityServicePath => GetEnvironmentBasedSetting("ActivityService.Client.Path.");

		/// <summary>
		/// The key is built from the selected environment, so "Prod" reads
		/// "FileSync.Client.ResponseLimit.Prod". An unparsable or missing value yields 0, not null,
		/// despite the nullable type.
		/// </summary>
		internal static int? FileSyncApiResponseLimit =>  
			int.TryParse(ExeConfigurationManager.GetAppSetting($"FileSync.Client.ResponseLimit.{SingleSignOnEnvironment}"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;

		/// <summary>
		/// This falls back to 30 minutes when the key is missing or unparsable. The invariant
		/// culture means "00:45:00" is read as 45 minutes on every locale.
		/// </summary>
		public static TimeSpan FileSyncApiIdleTimeout => TimeSpan.TryParse(GetAppSetting($"FileSync.Client.IdleTimeout.{SingleSignOnEnvironment}"), CultureInfo.InvariantCulture, out TimeSpan idleTimeout) ? idleTimeout : TimeSpan.FromMinutes(30);

		/// <summary>
		/// This falls back to 10 seconds when the value is missing or unparsable.
		/// </summary>
		public static TimeSpan VirtualFileSystemLastModifiedConstraint => TimeSpan.TryParse(GetAppSetting("Melvitia.VirtualFileSystem.LastModifiedConstraint"), CultureInfo.InvariantCulture, out TimeSpan constraint) ? constraint : TimeSpan.FromSeconds(10);

		public static string GetProcessBasedTemporaryWorkingDirectory()
		{
			return Melvitia.Server.Core.Utils.ConfigurationSettings.GetProcessBasedTemporaryWorkingDirectory();
		}

		/// <summary>
		/// This falls back to 5 minutes when the value is missing or unparsable.
		/// </summary>
		public static TimeSpan SyncSubscriptionCompactionInterval => TimeSpan.TryParse(GetAppSetting("FileSync.Subscription.CompactionInterval"), CultureInfo.InvariantCulture, out TimeSpan compactionInterval) ? compactionInterval : TimeSpan.FromMinutes(5);

		public static bool AlwaysShowUpdateStatus => ExeConfigurationManager.TryGetAppSetting("UpdateManager.AlwaysShowUpdateStatus", out bool alwaysShowUpdate) && alwaysShowUpdate;
	
		public static string UpdaterRingName => GetAppSetting("UpdateManager.RingName");

		/// <summary>
		/// With a ring name of "Beta", the result has the form "&lt;ProductName&gt; (Beta)". An
		/// empty or missing ring name leaves the product name unchanged.
		/// </summary>
		public static string ProductNameWithRing
		{
			get
			{
				var resourceProductName = Resources.ProductName;
				return string.IsNullOrEmpty(UpdaterRingName) ? resourceProductName : resourceProductName + " (" + UpdaterRingName + ")";
			}
		}

		/// <summary>
		/// This returns null when the logging config file does not exist. Callers treat null as
		/// "use defaults".
		/// </summary>
		public static System.Configuration.Configuration GetLoggingConfiguration()
		{
			System.Configuration.Configuration configuration = null;

			var configFilePath = LoggingConfigFile;
			if (File.Exists(configFilePath))
			{
				var fileMap = new ExeConfigurationFileMap
				{
					ExeConfigFilename = configFilePath,
				};

				// Mapping the file lets it be read with the standard configuration API as if it
				// were an exe config, independent of the running app's own config.
				configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
			}

			return configuration;
		}

		/// <summary>
		/// True if file logging is enabled.
		/// <remarks>This will be true if the logging configuration file is present and enables logging, or
		/// specifies DebugOnly mode while running in debug</remarks>
		/// </summary>
		public bool IsFileLoggingEnabled
		{
			// The result is cached after the first read, so changes to the logging file are not
			// picked up until the process restarts.
			get
			{
				if (_isFileLoggingEnabled != null)
				{
					return _isFileLoggingEnabled.Value;
				}

				// A missing file, a missing key, or any value other than "true", or "DebugOnly"
				// while in debug, leaves logging off.
				var fileLoggingEnabled = false;
				var configuration = GetLoggingConfiguration();
				if (configuration != null)
				{
					var loggingSetting = configuration.AppSettings.Settings["Tray.Logging.Enabled"]?.Value;
					if (string.IsNullOrWhiteSpace(loggingSetting))
					{
						fileLoggingEnabled = false;
					}
					else if (loggingSetting.Equals("DebugOnly", StringComparison.OrdinalIgnoreCase) && _isRunningDebug)
					{
						fileLoggingEnabled = true;
					}
					else if (loggingSetting.Equals("true", StringComparison.OrdinalIgnoreCase))
					{
						fileLoggingEnabled = true;
					}
					else
					{
						fileLoggingEnabled = false;
					}
				}
				_isFileLoggingEnabled = fileLoggingEnabled;
				return fileLoggingEnabled;
			}
		}

		#region Core Object Model

		/// <summary>
		/// Gets a list of additional paths to add to the managed add-in path list.
		/// </summary>
		public static IEnumerable<FolderPath> AlternateAddInPaths
		{
			get
			{
				var addInPaths = new List<FolderPath>();
				var alternateAddInPaths = GetAppSetting("Core.AlternateAddInPaths");
				if (!string.IsNullOrWhiteSpace(alternateAddInPaths))
				{
					// The value is a semicolon-separated list. Entries are trimmed and blanks are
					// dropped, so "a; ;b;" gives two paths.
					FolderPath[] alternatePaths = alternateAddInPaths.Split(';')
						.Select(e => e.Trim())
						.Where(p => !string.IsNullOrEmpty(p))
						.Select(p => new FolderPath(p)).ToArray();
					addInPaths.AddRange(alternatePaths);
				}
				return addInPaths;
			}
		}

		/// <summary>
		/// Prevents a deadlock between the CDCHost and tray by adding a timeout for
		/// all add-in process startup commands.
		/// </summary>
		public static TimeSpan AddInProcessStartupTimeout => GetAppSetingAsTimeSpan("Core.AddInProcessStartupTimeout");

		/// <summary>
		/// Gets the number of retries if an add-in throws an error or times out.
		/// </summary>
		public static int AddInProcessStartupRetries => ExeConfigurationManager.GetAppSettingAs<int>("Core.AddInProcessStartupRetries");

		public LogEventLevel LogLevel
		{
			get
			{
				// The value is cached after the first read, like IsFileLoggingEnabled.
				if (_logLevel != null)
				{
					return _logLevel.Value;
				}

				// Debug is the level used when the file or key is absent.
				LogEventLevel logLevel = LogEventLevel.Debug;
				var configuration = GetLoggingConfiguration();
				if (configuration != null)
				{
					var logLevelSetting = configuration.AppSettings.Settings["Tray.Logging.Level"]?.Value;
					if (!string.IsNullOrWhiteSpace(logLevelSetting))
					{
						// The parse is case-sensitive and the result is ignored. On failure,
						// TryParse sets logLevel to the enum's default (Verbose), not Debug.
						Enum.TryParse(logLevelSetting, out logLevel);
					}
				}
				_logLevel = logLevel;
				return logLevel;
			}
		}

		/// <summary>
		/// Subscription source for the <see cref="ApplicationMonitor"/> implementation
		/// </summary>
		public static Uri ApplicationMonitorSubscriptionSource
		{
			get
			{
				//Find the url in the app.config
				var subscriptionSource = GetAppSetting("ApplicationMonitor.SubscriptionSource");
				//If its empty, use the default subscription source
				if (string.IsNullOrWhiteSpace(subscriptionSource))
				{
					// The fallback applies only when the key is empty. A non-empty but malformed
					// value makes the Uri constructor throw.
					subscriptionSource = "https://updates.example/2017/CDX/ApplicationSources.v2.xml";
				}
				//Create a URI and return it
				return new Uri(subscriptionSource);
			}
		}

		#endregion

		#region Jalvirex Settings

		/// <summary>
		/// JALVIREX providers folder
		/// </summary>
		internal static string JalvirexProvidersPipelineDirectory => GetExpandedPathFromAppSetting("FileProviderPipelineFolder");

		/// <summary>
		/// Gets the JALVIREX configuration files directory.
		/// </summary>
		internal static string JalvirexConfigurationDirectory => GetExpandedPathFromAppSetting("JALVIREX.Core.Configuration.ConfigFileLocation");

		/// <summary>
		/// Gets the rolling log configuration file.
		/// </summary>
		internal static string JalvirexRollingLogConfigurationFile => GetExpandedPathFromAppSetting("JALVIREX.RollingLogConfigurationFile");

		internal static string JalvirexTestHarnessExe => GetExpandedPathFromAppSetting("JALVIREX.TestHarnessExe");

		internal static string JalvirexSettingsConsoleExe => GetExpandedPathFromAppSetting("JALVIREX.SettingsConsoleExe");

		internal static string JalvirexServiceTrailingEndPointSegment => GetAppSetting("JALVIREXInstanceId");

		#endregion
		
		#region Tray Helpers
		private static TimeSpan GetAppSetingAsTimeSpan(string key)
		{
			return TimeSpan.Parse(ExeConfigurationManager.GetAppSetting(key), CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// This appends the selected environment name to the prefix, so "ForgeDm.Client.Host." with
		/// "Prod" becomes "ForgeDm.Client.Host.Prod".
		/// </summary>
		private static string GetEnvironmentBasedSetting(string keyPrefix)
		{
			return ExeConfigurationManager.GetAppSetting(keyPrefix + SingleSignOnEnvironment);
		}

		private static string GetExpandedPathFromAppSetting(string key, bool createPath = false)
		{
			return ExeConfigurationManager.GetExpandedPathFromAppSetting(key, createPath);
		}

		private static string GetExpandedPathFromAppSetting(string keyName, bool createPath, string defaultValue)
		{
			return ExeConfigurationManager.GetExpandedPathFromAppSetting(keyName, createPath, defaultValue);
		}

		private static FolderPath GetExpandedFolderPathFromAppSetting(string key, bool createPath = false)
		{
			return GetExpandedPathFromAppSetting(key, createPath).ToFolderPath();
		}

		private static string GetAppSetting(string key)
		{
			return ExeConfigurationManager.GetAppSetting(key);
		}

		#endregion
	}
}
