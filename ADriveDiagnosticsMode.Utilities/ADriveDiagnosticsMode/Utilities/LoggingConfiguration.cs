using System;
using System.Configuration;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ADriveDiagnosticsMode.Utilities
{
    /// <summary>
    /// The one logging settings file that the tray and the file system monitor share. Its path is
    /// the appSetting "Logging.Config" of the running program (environment variables expanded).
    /// </summary>
    public static class LoggingConfiguration
    {
        public const string LoggingConfigSettingName = "Logging.Config";

        /// <summary>The full path of the logging settings file; empty when the setting is absent.</summary>
        public static string GetLoggingConfigurationFileName()
        {
            var setting = ConfigurationManager.AppSettings[LoggingConfigSettingName];
            if (string.IsNullOrWhiteSpace(setting))
            {
                return string.Empty;
            }

            return Path.GetFullPath(Environment.ExpandEnvironmentVariables(setting));
        }

        /// <summary>The logging settings file opened as an exe configuration; null when it does not exist.</summary>
        public static System.Configuration.Configuration GetLoggingConfiguration()
        {
            var fileName = GetLoggingConfigurationFileName();
            if (!File.Exists(fileName))
            {
                return null;
            }

            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = fileName };
            return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
        }

        /// <summary>Lets every local user modify the file (the built-in Users group gets Modify).</summary>
        public static void AllowAllUsersWriteAccessToFile(string filePath)
        {
            var users = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            var security = File.GetAccessControl(filePath);
            security.AddAccessRule(new FileSystemAccessRule(users, FileSystemRights.Modify, AccessControlType.Allow));
            File.SetAccessControl(filePath, security);
        }
    }
}
