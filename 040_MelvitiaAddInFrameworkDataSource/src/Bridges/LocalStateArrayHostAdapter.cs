using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class LocalStateArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState[] ContractToViewAdapter(LocalState[] contract)
        {
            if (contract == null)
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState[contract.Length];
            for (int i1 = 0; (i1 < contract.Length); i1 = (i1 + 1))
            {
                view[i1] = LocalStateHostAdapter.ContractToViewAdapter(contract[i1]);
            }
            return view;
        }

        public static LocalState[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState[] view)
        {
            if (view == null)
            {
                return null;
            }
            LocalState[] contract = new LocalState[view.Length];
            for (int i1 = 0; (i1 < view.Length); i1 = (i1 + 1))
            {
                contract[i1] = LocalStateHostAdapter.ViewToContractAdapter(view[i1]);
            }
            return contract;
        }
    }
}
