namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class TranslationStatusArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = TranslationStatusAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[] contractArray = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = TranslationStatusAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
