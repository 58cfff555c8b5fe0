using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DerivedPropertyIdHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId(contract.Id);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId(view.Id);
        }
    }
}
