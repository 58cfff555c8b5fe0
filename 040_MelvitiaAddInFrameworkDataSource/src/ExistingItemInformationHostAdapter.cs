using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExistingItemInformationHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExistingItemInformation ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExistingItemInformation(global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemExistenceHostAdapter.ContractToViewAdapter(contract.Existence), contract.IdIfExists);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExistingItemInformation view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation(global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemExistenceHostAdapter.ViewToContractAdapter(view.Existence), view.IdIfExists);
        }
    }
}
