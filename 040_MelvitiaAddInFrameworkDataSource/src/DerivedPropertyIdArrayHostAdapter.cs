using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DerivedPropertyIdArrayHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId[] arrayResult = new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId[contract.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < contract.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DerivedPropertyIdHostAdapter.ContractToViewAdapter(contract[arrayElementIndex]);
            }
            return arrayResult;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DerivedPropertyId[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId[] arrayResult = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.DerivedPropertyId[view.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < view.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DerivedPropertyIdHostAdapter.ViewToContractAdapter(view[arrayElementIndex]);
            }
            return arrayResult;
        }
    }
}
