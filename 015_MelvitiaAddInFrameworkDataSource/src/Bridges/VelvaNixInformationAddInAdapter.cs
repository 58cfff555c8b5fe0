namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class VelvaNixInformationAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation(contract.Name, contract.Version, DataSourceCapabilitiesAddInAdapter.ContractToViewAdapter(contract.Capabilities));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation(view.Name, view.Version, DataSourceCapabilitiesAddInAdapter.ViewToContractAdapter(view.Capabilities));
        }
    }
}
