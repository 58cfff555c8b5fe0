namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class TranslationStatusAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationStatus view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus)(view));
        }
    }
}
