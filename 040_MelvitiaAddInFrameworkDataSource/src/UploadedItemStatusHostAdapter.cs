using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class UploadedItemStatusHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadedItemStatus ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadedItemStatus)(contract));
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadedItemStatus view)
        {
            return ((global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadedItemStatus)(view));
        }
    }
}
