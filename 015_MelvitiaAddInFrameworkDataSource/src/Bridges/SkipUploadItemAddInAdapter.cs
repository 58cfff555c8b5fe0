namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class SkipUploadItemAddInAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem(ItemAddInAdapter.ContractToViewAdapter(contract.SourceItem), ItemAddInAdapter.ContractToViewAdapter(contract.DestinationItem));
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.SkipUploadItem(ItemAddInAdapter.ViewToContractAdapter(view.SourceItem), ItemAddInAdapter.ViewToContractAdapter(view.DestinationItem));
        }
    }
}
