namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class DataSourceInformationArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceInformationAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceInformationAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
