using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryInformationHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation(contract.DisplayName, contract.Description, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconHostAdapter.ContractToViewAdapter(contract.DefaultIcon), contract.DataSourceType, contract.UniqueId, contract.AssociatedOfflineUniqueId, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FactoryCapabilitiesHostAdapter.ContractToViewAdapter(contract.Capabilities), contract.ConnectorLocation);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation(view.DisplayName, view.Description, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconHostAdapter.ViewToContractAdapter(view.DefaultIcon), view.DataSourceType, view.UniqueId, view.AssociatedOfflineUniqueId, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FactoryCapabilitiesHostAdapter.ViewToContractAdapter(view.Capabilities), view.ConnectorLocation);
        }
    }
}
