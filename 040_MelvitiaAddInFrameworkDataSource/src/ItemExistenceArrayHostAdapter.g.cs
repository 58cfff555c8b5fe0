namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemExistenceArrayHostAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence[] adaptedValue = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                adaptedValue[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemExistenceHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return adaptedValue;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[] adaptedValue = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemExistence[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                adaptedValue[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemExistenceHostAdapter.ViewToContractAdapter(view[i]);
            }
            return adaptedValue;
        }
    }
}
