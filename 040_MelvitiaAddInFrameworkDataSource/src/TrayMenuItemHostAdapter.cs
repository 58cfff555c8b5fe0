using System.ComponentModel;

using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class TrayMenuItemHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem(contract.DisplayName, contract.CommandId, contract.Enabled);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem(view.DisplayName, view.CommandId, view.Enabled);
        }
    }
}
