using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class UpdatedReferenceHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UpdatedReference ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UpdatedReference(contract.Id, contract.Path);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UpdatedReference view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference(view.Id, view.Path);
        }
    }
}
