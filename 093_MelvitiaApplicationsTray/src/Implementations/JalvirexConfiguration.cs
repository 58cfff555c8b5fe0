using Melvitia.Core.Jalvirex;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Pass-through adapter that exposes the tray settings through the interface the JALVIREX components
    /// consume; no value is cached or checked here.
    /// </summary>
    internal sealed class JalvirexConfiguration : IJalvirexConfiguration
    {
        private readonly ITrayConfigurationSettings _settings;

        public JalvirexConfiguration(ITrayConfigurationSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Each property reads the settings on every access, so later changes to the settings are
        /// visible here.
        /// </summary>
        public string ProvidersPipelineDirectory => _settings.JalvirexProvidersPipelineDirectory;

        public string ConfigurationDirectory => _settings.JalvirexConfigurationDirectory;

        public string RollingLogConfigurationFile => _settings.JalvirexRollingLogConfigurationFile;

        public string TestHarnessExe => _settings.JalvirexTestHarnessExe;

        public string SettingsConsoleExe => _settings.JalvirexSettingsConsoleExe;

        public string ServiceTrailingEndPointSegment => _settings.JalvirexServiceTrailingEndPointSegment;
    }
}
