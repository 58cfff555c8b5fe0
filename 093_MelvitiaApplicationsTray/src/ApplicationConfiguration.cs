/*
 * Prepares application configuration when constructed. In DEBUG builds it may first redirect the
 * config file. It then sets the host executable path and loads the tray settings, keeping any
 * configuration error instead of throwing it. Finally it loads the shared settings. The steps must
 * stay in this order, because each settings singleton has to load after the file and path are
 * fixed.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Server.Core.Utils;
using ConfigurationSettings = Melvitia.Server.Core.Utils.ConfigurationSettings;
using UtilsConfigurationSettings = Melvitia.Server.Core.Utils.ConfigurationSettings;

#nullable enable

namespace Melvitia.Applications.Tray
{
    internal sealed class ApplicationConfiguration : IApplicationConfiguration
    {
        /// <summary>
        /// Kept so a bad tray config is reported later through CheckForConfigurationError rather
        /// than failing construction.
        /// </summary>
        private readonly Exception? _trayConfigurationSettingsException;

        public Exception? CheckForConfigurationError() => _trayConfigurationSettingsException;

        /// <summary>
        /// Returns only ConfigurationErrorsException, or null when loading succeeds; any other
        /// exception type escapes the constructor.
        /// </summary>
        private static Exception? CheckForConfigurationErrorOnInitialization()
        {
            try
            {
                var _ = TrayConfigurationSettings.Instance;
            }
            catch (ConfigurationErrorsException e)
            {
                return e;
            }

            return null;
        }

        public ApplicationConfiguration()
        {
            // Runs first so any redirected config file is in place before any settings object
            // reads configuration.
            OverrideConfigurationSettings();

            ExeConfigurationManager.HostExePath = Assembly.GetExecutingAssembly().Location;

            _trayConfigurationSettingsException = CheckForConfigurationErrorOnInitialization();

            // Reading Instance makes the settings initialize now, after HostExePath is set, rather
            // than lazily later.
            var _ = ConfigurationSettings.Instance;
            var __ = UtilsConfigurationSettings.Instance;
        }

        /// <summary>
        /// The Conditional attribute removes every call to this method unless DEBUG is defined, so
        /// release builds never redirect config.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void OverrideConfigurationSettings()
        {
            var args = Environment.GetCommandLineArgs();

            // This is a total hack to allow us to load config from a second exe project during testing
            if (args != null && args.Length == 2)
            {
                // GetCommandLineArgs puts the program path at index 0, so args[1] is the only user
                // argument, used as a config file path.
                var path = args[1];
                if (File.Exists(path))
                {
                    // Naming the config file on the AppDomain only takes effect once the cached
                    // configuration state below is cleared.
                    AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", path);

                    // Force ConfigurationManager to reload its state
                    typeof(ConfigurationManager).GetField("s_initState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
                    typeof(ConfigurationManager).GetField("s_configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

                    // Need to clear everything in System.Configuration.ClientConfigPaths in order for it to use APP_CONFIG_FILE
                    var configurationManagerConfigPathsType = typeof(System.Configuration.ConfigurationManager).Assembly.GetTypes()
                        .First(x => x.FullName == "System.Configuration.ClientConfigPaths");
                    configurationManagerConfigPathsType.GetField("s_current", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                }
            }
        }
    }
}
