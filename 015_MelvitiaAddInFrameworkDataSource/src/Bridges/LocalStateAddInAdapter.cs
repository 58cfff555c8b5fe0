namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class LocalStateAddInAdapter
    {
        internal static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState contract)
        {
            return ((global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState)(contract));
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState view)
        {
            return ((global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState)(view));
        }
    }
}
