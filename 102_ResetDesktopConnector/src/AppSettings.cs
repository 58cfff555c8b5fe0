/*
 * Reads the VerboseLogging key from the application's appSettings; a missing value, an unparsable
 * value or "false" all yield false.
 */
using System.Configuration;

namespace ResetDesktopConnector
{
    internal class AppSettings : IAppSettings
    {
        public bool VerboseLogging =>
            bool.TryParse(GetAppSetting(nameof(VerboseLogging)), out bool verboseLogging) && verboseLogging;

        private static string? GetAppSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
