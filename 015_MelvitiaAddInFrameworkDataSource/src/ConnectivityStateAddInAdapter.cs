namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ConnectivityStateAddInAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ConnectivityState ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.ConnectivityState contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ConnectivityState)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.ConnectivityState ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ConnectivityState view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.ConnectivityState)(view));
        }
    }
}
