namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class VersionInformationAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation)(contract));
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation view)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation)(view));
        }
    }
}
