using System;

using System;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IBridgeProviderHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider contract)
        {
            if ((contract == null))
            {
                return null;
            }
            else
            {
                if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(IBridgeProviderViewToContractHostAdapter))))
                {
                    return ((IBridgeProviderViewToContractHostAdapter)(contract)).GetSourceView();
                }
                else
                {
                    return new IBridgeProviderContractToViewHostAdapter(contract);
                }
            }
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider view)
        {
            if ((view == null))
            {
                return null;
            }
            else
            {
                if (view.GetType().Equals(typeof(IBridgeProviderContractToViewHostAdapter)))
                {
                    return ((IBridgeProviderContractToViewHostAdapter)(view)).GetSourceContract();
                }
                else
                {
                    return new IBridgeProviderViewToContractHostAdapter(view);
                }
            }
        }
    }
}
