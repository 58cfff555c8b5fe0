/*
 * Converts arrays of proxy type values between contract and host view form. Each element is
 * converted by the cast in ProxyTypeHostAdapter. This class supplies the null check and builds a
 * new array of equal length, filled in index order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ProxyTypeArrayHostAdapter
    /// <summary>Adapters a host view to a ProxyTypeArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProxyTypeArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ProxyTypeArray contract to ProxyTypeArray view.</summary>
        public static ProxyType[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType[] contract)
        {
            // A null array gives null, not an empty array.
            if (contract == null)
            {
                return null;
            }

            ProxyType[] view = new ProxyType[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // The element adapter is internal while this method is public, so callers outside
                // the assembly can convert arrays even though they cannot call the element cast
                // directly.
                view[i] = ProxyTypeHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ProxyTypeArray view to ProxyTypeArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType[] ViewToContractAdapter(ProxyType[] view)
        {
            // An empty view array yields an empty contract array after zero loop passes.
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ProxyType[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                contract[i] = ProxyTypeHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
