namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class BridgeProviderInformationArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = BridgeProviderInformationAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[] contractArray = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = BridgeProviderInformationAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
