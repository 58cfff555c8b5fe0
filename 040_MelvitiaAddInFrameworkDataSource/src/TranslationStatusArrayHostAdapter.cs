using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class TranslationStatusArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationStatus[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationStatus[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationStatus[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = TranslationStatusHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationStatus[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[] contractArray = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationStatus[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = TranslationStatusHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
