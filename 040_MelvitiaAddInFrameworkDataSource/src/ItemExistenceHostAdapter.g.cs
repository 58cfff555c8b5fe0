namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemExistenceHostAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence)(view));
        }
    }
}
