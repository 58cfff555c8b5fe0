using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryCapabilitiesHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryCapabilities ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryCapabilities contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryCapabilities(contract.AppearInConnectToMenu, contract.UseCustomTrayMenus, contract.UsesSingleSignOn, contract.SupportsFixedDrives);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryCapabilities ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryCapabilities view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryCapabilities(view.AppearInConnectToMenu, view.UseCustomTrayMenus, view.UsesSingleSignOn, view.SupportsFixedDrives);
        }
    }
}
