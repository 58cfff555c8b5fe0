namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class DataSourceCapabilitiesArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceCapabilitiesAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceCapabilities[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceCapabilities[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceCapabilitiesAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
