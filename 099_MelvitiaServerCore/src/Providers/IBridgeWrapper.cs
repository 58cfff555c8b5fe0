using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Wrapper interface for IDataSourceBridge initialization.
    /// </summary>
    internal interface IBridgeWrapper : IDataSourceBridge
    {
        /// <summary>
        /// Remove per-bridge code/state/handlers/etc. during shutdown of bridge wrapper.
        /// </summary>
        void Shutdown(bool sessionEnding);
    }
}
