namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class CommandResultAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult(created: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(contract.Created), updated: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(contract.Updated), deleted: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(contract.Deleted), status: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandStatusAddInAdapter.ContractToViewAdapter(contract.Status), fullReload: contract.FullReload);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult(created: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(view.Created), updated: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(view.Updated), deleted: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(view.Deleted), status: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandStatusAddInAdapter.ViewToContractAdapter(view.Status), fullReload: view.FullReload);
        }
    }
}
