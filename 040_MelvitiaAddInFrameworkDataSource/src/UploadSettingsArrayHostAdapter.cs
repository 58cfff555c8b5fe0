using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class UploadSettingsArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = UploadSettingsHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[] contractArray = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = UploadSettingsHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
