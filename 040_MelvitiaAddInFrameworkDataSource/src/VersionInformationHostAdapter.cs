using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class VersionInformationHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation)(contract));
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation view)
        {
            return ((global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation)(view));
        }
    }
}
