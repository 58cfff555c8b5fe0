namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class BridgeProviderInformationAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation(contract.Name, contract.Version, DataSourceCapabilitiesAddInAdapter.ContractToViewAdapter(contract.Capabilities));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation(view.Name, view.Version, DataSourceCapabilitiesAddInAdapter.ViewToContractAdapter(view.Capabilities));
        }
    }
}
