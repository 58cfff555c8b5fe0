namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class CommandContextAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext(items: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(contract.Items), container: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(contract.Container), parentHwnd: contract.ParentHwnd);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext(items: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(view.Items), container: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(view.Container), parentHwnd: view.ParentHwnd);
        }
    }
}
