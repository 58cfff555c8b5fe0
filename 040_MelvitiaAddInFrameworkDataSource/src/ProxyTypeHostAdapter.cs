/*
 * Converts a single proxy type between its contract and host view types with a direct cast each
 * way, instead of building a new object from properties as the other element adapters do.
 */
using System.CodeDom.Compiler;
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ProxyTypeHostAdapter
    /// <summary>Adapts the host view to the contract of the ProxyType</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProxyTypeHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ProxyType contract to ProxyType view.</summary>
        internal static ProxyType ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType contract)
        {
            // Both methods are internal, so only code in the same assembly calls them, such as the
            // array adapter and the proxy settings adapter.
            return (ProxyType)contract;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ProxyType view to ProxyType contract.</summary>
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType ViewToContractAdapter(ProxyType view)
        {
            // No lookup or validation happens here; the result is whatever the cast gives.
            return (Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType)view;
        }
        #endregion
    }
    #endregion
}
