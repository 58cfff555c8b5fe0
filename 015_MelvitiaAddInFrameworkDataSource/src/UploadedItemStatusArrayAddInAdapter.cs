namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class UploadedItemStatusArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadedItemStatus[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadedItemStatus[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadedItemStatus[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = UploadedItemStatusAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadedItemStatus[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus[] contractArray = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = UploadedItemStatusAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
