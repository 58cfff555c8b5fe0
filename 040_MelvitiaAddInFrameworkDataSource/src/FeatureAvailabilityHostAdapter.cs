using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FeatureAvailabilityHostAdapter
    {
        internal static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability contract)
        {
            return ((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability)(contract));
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FeatureAvailability view)
        {
            return ((global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FeatureAvailability)(view));
        }
    }
}
