using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class UploadResponseHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadResponse ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadResponse(ItemHostAdapter.ContractToViewAdapter(contract.NewItem), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UploadedItemStatusHostAdapter.ContractToViewAdapter(contract.ItemStatus), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.VersionIdentityProperties));
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadResponse view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse(ItemHostAdapter.ViewToContractAdapter(view.NewItem), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UploadedItemStatusHostAdapter.ViewToContractAdapter(view.ItemStatus), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.VersionIdentityProperties));
        }
    }
}
