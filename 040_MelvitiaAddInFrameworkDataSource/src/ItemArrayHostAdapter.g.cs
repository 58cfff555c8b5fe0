namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemArrayHostAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] adaptedValue = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                adaptedValue[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return adaptedValue;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] adaptedValue = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                adaptedValue[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(view[i]);
            }
            return adaptedValue;
        }
    }
}
