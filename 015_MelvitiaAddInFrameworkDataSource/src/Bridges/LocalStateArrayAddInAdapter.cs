namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LocalStateArrayAddInAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState[] view = new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                view[i] = LocalStateAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contract[i] = LocalStateAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
}
