namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IBridgeProviderAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(IBridgeProviderViewToContractAddInAdapter))))
            {
                return ((IBridgeProviderViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            else
            {
                return new IBridgeProviderContractToViewAddInAdapter(contract);
            }
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(IBridgeProviderContractToViewAddInAdapter)))
            {
                return ((IBridgeProviderContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            else
            {
                return new IBridgeProviderViewToContractAddInAdapter(view);
            }
        }
    }
}
