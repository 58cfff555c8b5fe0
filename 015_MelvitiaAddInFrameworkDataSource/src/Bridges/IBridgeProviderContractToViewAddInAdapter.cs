namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    using ContractType = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider;
    using ViewType = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IBridgeProviderContractToViewAddInAdapter : ViewType
    {
        private ContractType _contract;
        
        private ContractHandle _handle;
        
        public IBridgeProviderContractToViewAddInAdapter(ContractType contract)
        {
            this._contract = contract;
            this._handle = new ContractHandle(contract);
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation ProviderInformation
        {
            get
            {
                return BridgeProviderInformationAddInAdapter.ContractToViewAdapter(this._contract.ProviderInformation);
            }
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ExecuteMethod(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string method, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] parameters)
        {
            return KeyValuePairArrayAddInAdapter.ContractToViewAdapter(this._contract.ExecuteMethod(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), method, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(parameters)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetItemsByPaths(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths)
        {
            return ItemArrayAddInAdapter.ContractToViewAdapter(this._contract.GetItemsByPaths(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(paths)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation GetVersionInformation(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, string localFileName, System.DateTime createDate, System.DateTime originalLastModifiedDate, System.DateTime currentLastModifiedDate, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] propertiesFromDownload)
        {
            return VersionInformationAddInAdapter.ContractToViewAdapter(this._contract.GetVersionInformation(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), localFileName, createDate, originalLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(propertiesFromDownload)));
        }
        
        internal ContractType GetSourceContract()
        {
            return this._contract;
        }
    }
}
