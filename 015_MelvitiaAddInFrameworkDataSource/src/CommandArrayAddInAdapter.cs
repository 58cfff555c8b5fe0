namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class CommandArrayAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] result = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return result;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] result = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                result[i] = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return result;
        }
    }
}
