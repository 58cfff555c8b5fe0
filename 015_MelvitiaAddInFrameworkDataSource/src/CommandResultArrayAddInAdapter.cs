namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class CommandResultArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
