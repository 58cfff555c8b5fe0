namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class CommandTypeAddInAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandType ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandType contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandType)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandType ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandType view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandType)(view));
        }
    }
}
