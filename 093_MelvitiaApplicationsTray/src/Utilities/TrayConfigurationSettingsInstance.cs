/*
 * Exposes the tray's configuration as an ITrayConfigurationSettings instance that callers can
 * receive, rather than through static calls. Nearly every member forwards to the matching static
 * getter on TrayConfigurationSettings, and nothing is cached here, so each access reads through
 * that getter again. Only LogFilesDirectory adds logic of its own, letting an environment variable
 * override the configured folder.
 */
using System;
using Autodesk.Extensions;
using Autodesk.Common;
using Melvitia.Applications.Tray;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Utilities
{
	internal sealed class TrayConfigurationSettingsInstance : ITrayConfigurationSettings
	{
		public TrayConfigurationSettingsInstance(IApplicationConfiguration applicationConfiguration)
		{
			// A null configuration is rejected at construction, before any setting can be read.
			Check.IsNotNull(applicationConfiguration, "applicationConfiguration");
		}

		public string LogFilesDirectory
		{
			get
			{
				// A non-blank LogFileFolderLocation environment variable is returned as-is, with
				// no expansion or folder creation. When it is blank or missing, the static getter
				// supplies the configured path, expanding it and creating the folder.
				var setting = EnvironmentUtil.GetEnvironmentVariable("LogFileFolderLocation");
				if (!string.IsNullOrWhiteSpace(setting))
				{
					return setting;
				}
				else
				{
					return TrayConfigurationSettings.LogFilesDirectory;
				}
			}
		}

		public bool UseOutOfProcessInteractiveHandler => TrayConfigurationSettings.UseOutOfProcessInteractiveHandler;

		public string FileTransferDirectS3ApiBase => TrayConfigurationSettings.DirectS3ApiBase;

		public string FileTransferDirectS3ApiPath => TrayConfigurationSettings.DirectS3ApiPath;

		/// <summary>
		/// Like the other host and path members here, this reads a key built from a prefix plus the
		/// SingleSignOnEnvironment setting. With the environment "Staging", it reads
		/// "ForgeDm.Client.Host.Staging".
		/// </summary>
		public string ForgeDmApiHost => TrayConfigurationSettings.ForgeDmApiHost;

		public string ForgeDmApiPath => TrayConfigurationSettings.ForgeDmApiPath;

		public string StorageApiHost => TrayConfigurationSettings.StorageApiHost;

		public string StorageApiPath => TrayConfigurationSettings.StorageApiPath;

		public string FileSyncApiHost => TrayConfigurationSettings.FileSyncApiHost;

		public string FileSyncApiPath => TrayConfigurationSettings.FileSyncApiPath;

		public string AccProjectHostPrefix => TrayConfigurationSettings.AccProjectHostPrefix;

		public string ActivityServiceHost => TrayConfigurationSettings.ActivityServiceHost;

		public string ActivityServicePath => TrayConfigurationSettings.ActivityServicePath;
		public string CommonWorkspaceHost => TrayConfigurationSettings.CommonWorkspaceHost;

		public string CommonWorkspacePath => TrayConfigurationSettings.CommonWorkspacePath;
		public string L2FSHost => TrayConfigurationSettings.L2FSHost;

		public string L2FSPath => TrayConfigurationSettings.L2FSPath;

		public string DerivativeHost => TrayConfigurationSettings.DerivativeHost;

		public string DerivativePath => TrayConfigurationSettings.DerivativePath;

		public string ModelDerivativePathUS => TrayConfigurationSettings.ModelDerivativePathUS;

		public string ModelDerivativePathEmea => TrayConfigurationSettings.ModelDerivativePathEmea;

		public string ModelDerivativePathAus => TrayConfigurationSettings.ModelDerivativePathAus;

		/// <summary>
		/// A missing or unparsable per-environment value yields 0, not null.
		/// </summary>
		public int? FileSyncApiResponseLimit => TrayConfigurationSettings.FileSyncApiResponseLimit;

		/// <summary>
		/// Falls back to 30 minutes when the per-environment value is missing or unparsable. The
		/// members at 541 and 548 likewise fall back to 10 seconds and 5 minutes.
		/// </summary>
		public TimeSpan FileSyncApiIdleTimeout => TrayConfigurationSettings.FileSyncApiIdleTimeout;

		public TimeSpan VirtualFileSystemLastModifiedConstraint => TrayConfigurationSettings.VirtualFileSystemLastModifiedConstraint;

		public string GetProcessBasedTemporaryWorkingDirectory()
		{
			return TrayConfigurationSettings.GetProcessBasedTemporaryWorkingDirectory();
		}

		public TimeSpan SyncSubscriptionCompactionInterval => TrayConfigurationSettings.SyncSubscriptionCompactionInterval;

		/// <summary>
		/// Parsed with TimeSpan.Parse under the invariant culture, so a missing or malformed value
		/// throws instead of falling back to a default.
		/// </summary>
		public TimeSpan AddInProcessStartupTimeout => TrayConfigurationSettings.AddInProcessStartupTimeout;

		public int AddInProcessStartupRetries => TrayConfigurationSettings.AddInProcessStartupRetries;

		#region Jalvirex Settings

		/// <summary>
		/// JALVIREX providers folder
		/// </summary>
		public string JalvirexProvidersPipelineDirectory => TrayConfigurationSettings.JalvirexProvidersPipelineDirectory;

		/// <summary>
		/// Gets the JALVIREX configuration files directory.
		/// </summary>
		public string JalvirexConfigurationDirectory => TrayConfigurationSettings.JalvirexConfigurationDirectory;

		/// <summary>
		/// Gets the rolling log configuration file.
		/// </summary>
		public string JalvirexRollingLogConfigurationFile => TrayConfigurationSettings.JalvirexRollingLogConfigurationFile;

		/// <summary>
		/// Expanded from the configuration without creating the path, as the other Jalvirex path
		/// members are.
		/// </summary>
		public string JalvirexTestHarnessExe => TrayConfigurationSettings.JalvirexTestHarnessExe;

		public string JalvirexSettingsConsoleExe => TrayConfigurationSettings.JalvirexSettingsConsoleExe;

		public string JalvirexServiceTrailingEndPointSegment => TrayConfigurationSettings.JalvirexServiceTrailingEndPointSegment;
		#endregion
	}
}
