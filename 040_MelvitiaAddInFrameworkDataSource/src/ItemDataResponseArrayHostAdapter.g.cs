namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemDataResponseArrayHostAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse[] adaptedValue = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                adaptedValue[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemDataResponseHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return adaptedValue;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[] adaptedValue = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                adaptedValue[i] = Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemDataResponseHostAdapter.ViewToContractAdapter(view[i]);
            }
            return adaptedValue;
        }
    }
}
