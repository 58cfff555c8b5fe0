namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class TrayMenuItemAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TrayMenuItem ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TrayMenuItem(contract.DisplayName, contract.CommandId, contract.Enabled);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TrayMenuItem view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem(view.DisplayName, view.CommandId, view.Enabled);
        }
    }
}
