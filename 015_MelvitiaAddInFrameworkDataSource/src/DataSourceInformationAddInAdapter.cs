namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class DataSourceInformationAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation(root: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.Root), capabilities: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceCapabilitiesAddInAdapter.ContractToViewAdapter(contract.Capabilities));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation(root: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.Root), capabilities: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceCapabilitiesAddInAdapter.ViewToContractAdapter(view.Capabilities));
        }
    }
}
