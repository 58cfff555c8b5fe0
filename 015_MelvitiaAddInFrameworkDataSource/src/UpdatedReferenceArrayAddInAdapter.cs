namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class UpdatedReferenceArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = UpdatedReferenceAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference[] contractArray = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = UpdatedReferenceAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
