namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class UploadSettingsArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = UploadSettingsAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[] contractArray = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = UploadSettingsAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
