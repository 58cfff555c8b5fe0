namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger
{
    /// <summary>
    /// Severity of a log entry.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Severity of a log entry, from least to most severe.
        /// </summary>
        Verbose,

        Debug,

        Information,

        Warning,

        Error,

        Fatal
    }
}
