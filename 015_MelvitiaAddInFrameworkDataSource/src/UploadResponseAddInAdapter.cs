namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class UploadResponseAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse(ItemAddInAdapter.ContractToViewAdapter(contract.NewItem), UploadedItemStatusAddInAdapter.ContractToViewAdapter(contract.ItemStatus), KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.VersionIdentityProperties));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse(ItemAddInAdapter.ViewToContractAdapter(view.NewItem), UploadedItemStatusAddInAdapter.ViewToContractAdapter(view.ItemStatus), KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.VersionIdentityProperties));
        }
    }
}
