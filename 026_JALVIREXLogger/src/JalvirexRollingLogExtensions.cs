using JALVIREX.Logger.Logging;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Class LogExtensions.
    /// </summary>
    public static class JalvirexRollingLogExtensions
    {
        /// <summary>
        /// Initializes the rolling log configuration.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="rollingLogCnfgFile">The rolling log configuration file.</param>
        /// <returns>The rolling log configuration.</returns>
        public static JalvirexRollingLogConfiguration InitializeRollingLogConfig(this IRollingLogNotifications source, string rollingLogCnfgFile = @".")
        {
           // The default path "." is not blank, so it goes through environment-variable expansion
           // before use.
           JalvirexRollingLogConfiguration cfg = JalvirexRollingLogConfiguration.CreateConfgurationFromFile(rollingLogCnfgFile, source);
            // The result of setting the configuration is ignored; the configuration is returned
            // even when it was not applied.
            JalvirexRollingLog.SetConfguration(cfg);

            return cfg;
        }
    }
}
