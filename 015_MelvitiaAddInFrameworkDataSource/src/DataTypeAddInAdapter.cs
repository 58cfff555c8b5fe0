namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class DataTypeAddInAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataType ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DataType contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataType)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DataType ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataType view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DataType)(view));
        }
    }
}
