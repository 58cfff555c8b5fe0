using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FactoryInformationArrayHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation[] arrayResult = new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation[contract.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < contract.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FactoryInformationHostAdapter.ContractToViewAdapter(contract[arrayElementIndex]);
            }
            return arrayResult;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryInformation[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation[] arrayResult = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.FactoryInformation[view.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < view.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FactoryInformationHostAdapter.ViewToContractAdapter(view[arrayElementIndex]);
            }
            return arrayResult;
        }
    }
}
