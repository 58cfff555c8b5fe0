namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ShouldUploadItemsResponseArrayAddInAdapter
    {
        
        public static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse[] view = new global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                view[i] = ShouldUploadItemsResponseAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return view;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contract[i] = ShouldUploadItemsResponseAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
    }
}
