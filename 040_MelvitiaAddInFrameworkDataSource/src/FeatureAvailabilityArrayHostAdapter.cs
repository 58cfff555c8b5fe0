using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FeatureAvailabilityArrayHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability[] arrayResult = new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability[contract.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < contract.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FeatureAvailabilityHostAdapter.ContractToViewAdapter(contract[arrayElementIndex]);
            }
            return arrayResult;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability[] arrayResult = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability[view.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < view.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FeatureAvailabilityHostAdapter.ViewToContractAdapter(view[arrayElementIndex]);
            }
            return arrayResult;
        }
    }
}
