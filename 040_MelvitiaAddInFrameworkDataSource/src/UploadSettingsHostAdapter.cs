using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class UploadSettingsHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings(contract.NumberOfThreadsToUse, contract.MessageToUserForZeroThreads);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings(view.NumberOfThreadsToUse, view.MessageToUserForZeroThreads);
        }
    }
}
