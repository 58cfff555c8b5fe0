using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class TrayMenuItemArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = TrayMenuItemHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TrayMenuItem[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem[] contractArray = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.TrayMenuItem[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = TrayMenuItemHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
