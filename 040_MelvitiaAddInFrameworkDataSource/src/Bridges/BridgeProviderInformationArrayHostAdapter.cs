using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class BridgeProviderInformationArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = BridgeProviderInformationHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[] contractArray = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = BridgeProviderInformationHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
