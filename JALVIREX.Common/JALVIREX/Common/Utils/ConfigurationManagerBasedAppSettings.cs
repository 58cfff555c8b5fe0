using System;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// The appSettings of the running program's own configuration file (its app.config).
    /// </summary>
    public sealed class ConfigurationManagerBasedAppSettings : ConfigurationBasedAppSettings
    {
        public ConfigurationManagerBasedAppSettings()
            : base(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
        {
        }
    }
}
