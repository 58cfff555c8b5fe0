using System;
using System.Collections.Generic;

using System;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IBridgeProviderContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider
    {
        private global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider _contract;
        private System.AddIn.Pipeline.ContractHandle _handle;
        public IBridgeProviderContractToViewHostAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider contract)
        {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation ProviderInformation
        {
            get
            {
                return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges.BridgeProviderInformationHostAdapter.ContractToViewAdapter(this._contract.ProviderInformation);
            }
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] parameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(this._contract.ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), method, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(parameters)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] paths)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(this._contract.GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(paths)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, string localFileName, System.DateTime createDate, System.DateTime originalLastModifiedDate, System.DateTime currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] propertiesFromDownload)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.VersionInformationHostAdapter.ContractToViewAdapter(this._contract.GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item), localFileName, createDate, originalLastModifiedDate, currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(propertiesFromDownload)));
        }
        
        internal global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider GetSourceContract()
        {
            return this._contract;
        }
    }
}
