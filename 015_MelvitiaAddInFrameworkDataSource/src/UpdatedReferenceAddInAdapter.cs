namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class UpdatedReferenceAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference(contract.Id, contract.Path);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference(view.Id, view.Path);
        }
    }
}
