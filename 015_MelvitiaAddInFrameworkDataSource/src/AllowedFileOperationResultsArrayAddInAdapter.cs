namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class AllowedFileOperationResultsArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.AllowedFileOperationResultsAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.AllowedFileOperationResultsAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
