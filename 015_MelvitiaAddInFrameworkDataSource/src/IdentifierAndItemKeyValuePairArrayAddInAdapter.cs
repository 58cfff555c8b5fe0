namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.Security;
    using System.CodeDom.Compiler;
    using System.AddIn.Pipeline;
    using System.AddIn.Contract;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IdentifierAndItemKeyValuePairArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] viewList = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewList[i] = IdentifierAndItemKeyValuePairAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewList;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] contractList = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractList[i] = IdentifierAndItemKeyValuePairAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractList;
        }
    }
}
