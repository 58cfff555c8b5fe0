namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ProviderRelationshipArrayAddInAdapter
    {
        
        public static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship[] view = new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                view[i] = ProviderRelationshipAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contract[i] = ProviderRelationshipAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
}
