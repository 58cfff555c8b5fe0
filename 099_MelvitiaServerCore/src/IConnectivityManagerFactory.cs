using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Interface for the factory to create ConnectivityManagers.
    /// </summary>
    internal interface IConnectivityManagerFactory
    {
        /// <summary>
        /// Creates an IConnectivityManager.
        /// </summary>
        /// <param name="connectorLoader">The IDataSourceConnectorLoader.</param>
        /// <returns>The created IConnectivityManager.</returns>
        IConnectivityManager Create(IDataSourceConnectorLoader connectorLoader);
    }
}
