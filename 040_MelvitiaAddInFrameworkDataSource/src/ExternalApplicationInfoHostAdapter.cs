using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExternalApplicationInfoHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalApplicationInfo ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExternalApplicationInfo contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalApplicationInfo(contract.ExternalApplicationId, contract.ExternalApplicationName, contract.ExternalApplicationAlternativeName, contract.ExternalApplicationVersion, contract.ExternalApplicationBitness);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExternalApplicationInfo ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalApplicationInfo view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExternalApplicationInfo(view.ExternalApplicationId, view.ExternalApplicationName, view.ExternalApplicationAlternativeName, view.ExternalApplicationVersion, view.ExternalApplicationBitness);
        }
    }
}
