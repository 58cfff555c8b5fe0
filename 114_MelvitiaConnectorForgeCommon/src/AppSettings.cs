/*
 * Exposes a HideDrive flag read from the appSettings section of the application configuration.
 * Each read queries the configuration again, and the flag falls back to false.
 */
namespace Melvitia.Connector.Forge.Common
{
	using System.Collections.Specialized;
	using System.Configuration;

    internal static class AppSettings
    {
		private const string HideDriveKey = "HideDrive";

		private static NameValueCollection Settings => ConfigurationManager.AppSettings;

		public static bool HideDrive => GetSettingAsBool(HideDriveKey, false);

        private static bool GetSettingAsBool(string key, bool defaultValue)
        {
            var configurationSetting = Settings.Get(key);
            // Missing, empty or unparsable values such as "yes" give the default, while "True" or
            // "false" parse in any letter case.
            return string.IsNullOrEmpty(configurationSetting) || !bool.TryParse(configurationSetting, out var result)
                ? defaultValue
                : result;
        }
    }
}
