using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProviderRelationshipArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship[] ContractToViewAdapter(ProviderRelationship[] contract)
        {
            if (contract == null)
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship[contract.Length];
            for (int i1 = 0; (i1 < contract.Length); i1 = (i1 + 1))
            {
                view[i1] = ProviderRelationshipHostAdapter.ContractToViewAdapter(contract[i1]);
            }
            return view;
        }

        public static ProviderRelationship[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship[] view)
        {
            if (view == null)
            {
                return null;
            }
            ProviderRelationship[] contract = new ProviderRelationship[view.Length];
            for (int i1 = 0; (i1 < view.Length); i1 = (i1 + 1))
            {
                contract[i1] = ProviderRelationshipHostAdapter.ViewToContractAdapter(view[i1]);
            }
            return contract;
        }
    }
}
