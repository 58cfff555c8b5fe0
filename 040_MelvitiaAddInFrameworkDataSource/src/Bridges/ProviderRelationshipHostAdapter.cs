using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProviderRelationshipHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship ContractToViewAdapter(ProviderRelationship contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship)(contract));
        }

        internal static ProviderRelationship ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship view)
        {
            return ((ProviderRelationship)(view));
        }
    }
}
