/*
 * Converts arrays of proxy settings between contract and host view form, one element at a time
 * through ProxySettingsHostAdapter, which rebuilds each entry from its proxy type, host and port.
 * Null arrays come back as null, and any other array yields a new array of the same length and
 * order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ProxySettingsArrayHostAdapter
    /// <summary>Adapters a host view to a ProxySettingsArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProxySettingsArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ProxySettingsArray contract to ProxySettingsArray view.</summary>
        public static ProxySettings[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings[] contract)
        {
            // Returning null here keeps a missing array distinct from an empty one, which comes
            // back as a new zero-length array.
            if (contract == null)
            {
                return null;
            }

            ProxySettings[] view = new ProxySettings[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                view[i] = ProxySettingsHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ProxySettingsArray view to ProxySettingsArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings[] ViewToContractAdapter(ProxySettings[] view)
        {
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxySettings[view.Length];

            // Element i of the result always comes from element i of the input, so an entry at
            // index 2 stays at index 2.
            for (int i = 0; i < view.Length; ++i)
            {
                contract[i] = ProxySettingsHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
