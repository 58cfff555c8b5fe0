namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ShouldUploadItemsResponseAddInAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse(SkipUploadItemArrayAddInAdapter.ContractToViewAdapter(contract.ItemsToSkip));
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse(SkipUploadItemArrayAddInAdapter.ViewToContractAdapter(view.ItemsToSkip));
        }
    }
}
