namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ProviderRelationshipAddInAdapter
    {
        
        internal static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship contract)
        {
            return ((global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship)(contract));
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship view)
        {
            return ((global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship)(view));
        }
    }
}
