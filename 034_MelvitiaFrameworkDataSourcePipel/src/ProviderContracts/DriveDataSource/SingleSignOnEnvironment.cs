namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// SingleSignOnEnvironment The type of environment that is being used.
    /// </summary>
    public enum SingleSignOnEnvironment
    {
        /// <summary>
        /// The production.
        /// </summary>
        Production,

        /// <summary>
        /// The staging.
        /// </summary>
        Staging,

        /// <summary>
        /// The development.
        /// </summary>
        Development
    }
}
