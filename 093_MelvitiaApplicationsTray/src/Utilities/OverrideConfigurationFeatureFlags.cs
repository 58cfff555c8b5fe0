namespace Melvitia.Applications.Tray.Utilities
{
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities;
    using Melvitia.Common.Utilities.Configuration;
    using Melvitia.Common.Utils;
    using Microsoft.Win32;

    /// <summary>
    /// Custom implementation of a feature flag service that overrides the configuration if they are available.
    /// </summary>
    internal class OverrideConfigurationFeatureFlags : IOverrideFeatureFlags
    {
        /// <summary>
        /// Config and registry keys take the form "FeatureFlag.&lt;name&gt;"; environment variables
        /// add a second prefix, e.g. name "Foo" becomes "DesktopConnector.FeatureFlag.Foo".
        /// </summary>
        private const string featureFlagPrefix = "FeatureFlag.";
        private const string environmentVariableFeatureFlagPrefix = "DesktopConnector.";
        private const string SettingsRegistryKey = @"SOFTWARE\Autodesk\Desktop Connector Advanced Settings";
        private readonly IRegistryService _registryService;

        public OverrideConfigurationFeatureFlags(IRegistryService registryService)
        {
            _registryService = registryService;
        }

        /// <summary>
        /// Gets a boolean associated to a feature.
        /// Checks for an environment variable with the given feature flag first.
        /// In case not available, falls back on the configuration when the environment variable is not available.
        /// </summary>
        /// <param name="name">feature name</param>
        /// <returns>Feature flag value</returns>
        public T? GetFeatureFlag<T>(string name) where T : struct
        {
            // The environment wins over the app config; a variable that is set but fails to
            // convert gives null and falls through to config.
            T? environmentVariableFeatureFlag = TryGetEnvironmentVariableFeatureFlag<T>(name);
            return
                environmentVariableFeatureFlag
                    ?? GetConfigurationFeatureFlag<T>(name);
        }

        private static T? TryGetEnvironmentVariableFeatureFlag<T>(string name)
            where T : struct
        {
            return TryGetEnvironmentVariable<T>(environmentVariableFeatureFlagPrefix + featureFlagPrefix + name);
        }

        private static T? TryGetEnvironmentVariable<T>(string name)
            where T : struct
        {
            string? valueString = GetEnvironmentVariable(name);

            // A missing, empty or whitespace-only variable counts as absent, so config is
            // consulted.
            if (valueString == null)
            {
                return null;
            }

            return ExeConfigurationManager.TryConvert<T>(valueString);
        }

        private static string? GetEnvironmentVariable(string name)
        {
            var envValue = EnvironmentUtil.GetEnvironmentVariable(name);

            if (!string.IsNullOrWhiteSpace(envValue))
            {
                return envValue;
            }

            return null;
        }

        private static T? GetConfigurationFeatureFlag<T>(string name)
            where T : struct
        {
            return ExeConfigurationManager.TryGetAppSettingAs<T>(featureFlagPrefix + name);
        }

        /// <summary>
        /// Only the current-user then local-machine registry values are read; environment and app
        /// config play no part here.
        /// </summary>
        public T? GetRegistryFeatureFlag<T>(string name) where T : struct
        {
            string featureFlagSubkeyName = featureFlagPrefix + name;


            // user settings
            string? fromUserAsString = _registryService.ReadRegistryString(Registry.CurrentUser, SettingsRegistryKey, featureFlagSubkeyName);
            // A non-blank user value is final even if it fails to convert: the result is then null
            // and the machine value is not tried.
            if (!string.IsNullOrWhiteSpace(fromUserAsString))
            {
                return ExeConfigurationManager.TryConvert<T>(fromUserAsString);
            }

            // machine/computer settings
            string? fromMachineAsString = _registryService.ReadRegistryString(Registry.LocalMachine, SettingsRegistryKey, featureFlagSubkeyName);
            if (!string.IsNullOrWhiteSpace(fromMachineAsString))
            {
                return ExeConfigurationManager.TryConvert<T>(fromMachineAsString);
            }

            // Fallback to null / default
            return null;
        }
    }
}
