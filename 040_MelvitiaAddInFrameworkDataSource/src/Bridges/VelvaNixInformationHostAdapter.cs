using System;

using System;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class VelvaNixInformationHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation(contract.Name, contract.Version, DataSourceCapabilitiesHostAdapter.ContractToViewAdapter(contract.Capabilities));
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation(view.Name, view.Version, DataSourceCapabilitiesHostAdapter.ViewToContractAdapter(view.Capabilities));
        }
    }
}
