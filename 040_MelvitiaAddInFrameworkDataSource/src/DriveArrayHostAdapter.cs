using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class DriveArrayHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive[] arrayResult = new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive[contract.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < contract.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DriveHostAdapter.ContractToViewAdapter(contract[arrayElementIndex]);
            }
            return arrayResult;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Drive[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive[] arrayResult = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.Drive[view.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < view.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DriveHostAdapter.ViewToContractAdapter(view[arrayElementIndex]);
            }
            return arrayResult;
        }
    }
}
