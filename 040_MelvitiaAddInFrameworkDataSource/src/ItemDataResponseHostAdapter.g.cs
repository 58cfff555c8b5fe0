namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemDataResponseHostAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DataFormatStatusHostAdapter.ContractToViewAdapter(contract.DataFormat), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(contract.Item));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DataFormatStatusHostAdapter.ViewToContractAdapter(view.DataFormat), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(view.Item));
        }
    }
}
