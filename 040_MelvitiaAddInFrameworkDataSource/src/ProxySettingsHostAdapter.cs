/*
 * Converts one proxy settings value between contract and host view form by building a new object
 * of the other type from its proxy type, host and port.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ProxySettingsHostAdapter
    /// <summary>Adapts the host view to the contract of the ProxySettings</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProxySettingsHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ProxySettings contract to ProxySettings view.</summary>
        public static ProxySettings ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings contract)
        {
            // Only the proxy type needs its own adapter, which is a cast in ProxyTypeHostAdapter.
            // Host and port are handed over as they are.
            return new ProxySettings(ProxyTypeHostAdapter.ContractToViewAdapter(contract.ProxyType), contract.Host, contract.Port);
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ProxySettings view to ProxySettings contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings ViewToContractAdapter(ProxySettings view)
        {
            // Same three arguments in the same order as the opposite direction.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings(ProxyTypeHostAdapter.ViewToContractAdapter(view.ProxyType), view.Host, view.Port);
        }
        #endregion
    }
    #endregion
}
