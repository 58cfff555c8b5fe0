using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;


namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LocalStateHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState ContractToViewAdapter(LocalState contract)
        {
            return ((Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState)(contract));
        }

        internal static LocalState ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState view)
        {
            return ((LocalState)(view));
        }
    }
}
