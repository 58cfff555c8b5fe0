namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Connectivity state.
    /// </summary>
    public enum ConnectivityState
    {
        /// <summary>
        /// Drive data source process is online.
        /// </summary>
        Online,

        /// <summary>
        /// Drive data source process is offline.
        /// </summary>
        Offline
    }
}
