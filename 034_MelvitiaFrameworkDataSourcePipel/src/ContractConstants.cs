/*
 * Holds the namespace names of the host view, host adapter, provider adapter and provider view
 * segments built on these contracts, plus a Bridges namespace for each.
 */
namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts
{
    /// <summary>
    /// Namespaces of the pipeline segments built on these contracts.
    /// </summary>
    internal static class ContractConstants
    {
        /// <summary>
        /// The two view namespaces end in V1500 and the adapter ones do not. Each Bridges constant
        /// below is its segment's namespace with .Bridges appended.
        /// </summary>
        public const string HostViewNamespace = "Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500";
        public const string HostAdapterNamespace = "Melvitia.AddInFramework.DataSourceProviders.HostAdapters";
        public const string ProviderAdapterNamespace = "Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters";
        public const string ProviderViewNamespace = "Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1500";
        public const string HostViewBridgeNamespace = "Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges";
        public const string HostAdapterBridgeNamespace = "Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges";
        public const string ProviderAdapterBridgeNamespace = "Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges";
        public const string ProviderViewBridgeNamespace = "Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1500.Bridges";
    }
}
