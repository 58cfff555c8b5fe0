using System;

using System;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class BridgeProviderInformationHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation(contract.Name, contract.Version, DataSourceCapabilitiesHostAdapter.ContractToViewAdapter(contract.Capabilities));
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation(view.Name, view.Version, DataSourceCapabilitiesHostAdapter.ViewToContractAdapter(view.Capabilities));
        }
    }
}
