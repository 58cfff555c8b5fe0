namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    using System.Runtime.Remoting;

    using ViewType = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IDataSourceBridge;
    using ContractType = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge;
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IDataSourceBridgeAddInAdapter
    {
        internal static global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IDataSourceBridge ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((!RemotingServices.IsObjectOutOfAppDomain(contract) && contract.GetType().Equals(typeof(IDataSourceBridgeViewToContractAddInAdapter)))))
            {
                return ((IDataSourceBridgeViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            return new IDataSourceBridgeContractToViewAddInAdapter(contract);
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IDataSourceBridge view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(IDataSourceBridgeContractToViewAddInAdapter)))
            {
                return ((IDataSourceBridgeContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            return new IDataSourceBridgeViewToContractAddInAdapter(view);
        }
    }
	
	[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [AddInAdapterAttribute()]
    public class IDataSourceBridgeViewToContractAddInAdapter : ContractBase, ContractType
    {
        private ViewType _view;
        
        public IDataSourceBridgeViewToContractAddInAdapter(ViewType view)
        {
            this._view = view;
        }
        
        public virtual bool SupportsProviders(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation source, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation destination, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.BridgeOperation bridgeOperation)
        {
            return this._view.SupportsProviders(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), BridgeProviderInformationAddInAdapter.ContractToViewAdapter(source), BridgeProviderInformationAddInAdapter.ContractToViewAdapter(destination), BridgeOperationAddInAdapter.ContractToViewAdapter(bridgeOperation));
        }
        
        public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse ShouldUploadItems(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider source, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider destination, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship relationship, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[] items)
        {
            return ShouldUploadItemsResponseAddInAdapter.ViewToContractAdapter(this._view.ShouldUploadItems(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), IBridgeProviderAddInAdapter.ContractToViewAdapter(source), IBridgeProviderAddInAdapter.ContractToViewAdapter(destination), ProviderRelationshipAddInAdapter.ContractToViewAdapter(relationship), UploadableItemArrayAddInAdapter.ContractToViewAdapter(items)));
        }
        
        public virtual void UploadCompleted(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider source, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider destination, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship relationship, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] items)
        {
            this._view.UploadCompleted(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), IBridgeProviderAddInAdapter.ContractToViewAdapter(source), IBridgeProviderAddInAdapter.ContractToViewAdapter(destination), ProviderRelationshipAddInAdapter.ContractToViewAdapter(relationship), UploadedItemArrayAddInAdapter.ContractToViewAdapter(items));
        }
        
        public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState GetLocalState(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider primaryProvider, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract primaryItem, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider workspaceProvider, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract workspaceItem)
        {
            return LocalStateAddInAdapter.ViewToContractAdapter(this._view.GetLocalState(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), IBridgeProviderAddInAdapter.ContractToViewAdapter(primaryProvider), ItemAddInAdapter.ContractToViewAdapter(primaryItem), IBridgeProviderAddInAdapter.ContractToViewAdapter(workspaceProvider), ItemAddInAdapter.ContractToViewAdapter(workspaceItem)));
        }
        
        internal ViewType GetSourceView()
        {
            return this._view;
        }

        public void InitializeBridge(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger logger)
        {
            global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ILogger loggerAdapter = null;
            if (logger != null)
            {
                loggerAdapter = new ILoggerContractToViewAddInAdapter(logger);
            }
            this._view.InitializeBridge(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), loggerAdapter);
        }
    }
	
	[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IDataSourceBridgeContractToViewAddInAdapter : ViewType
    {
        private ContractType _contract;

        private ContractHandle _handle;

        public IDataSourceBridgeContractToViewAddInAdapter(ContractType contract)
        {
            this._contract = contract;
            this._handle = new ContractHandle(contract);
        }
        
        public void InitializeBridge(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ILogger logger)
        {
            this._contract.InitializeBridge(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ILoggerAddInAdapter.ViewToContractAdapter(logger));
        }
        
        public bool SupportsProviders(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation source, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation destination, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeOperation bridgeOperation)
        {
            return this._contract.SupportsProviders(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), BridgeProviderInformationAddInAdapter.ViewToContractAdapter(source), BridgeProviderInformationAddInAdapter.ViewToContractAdapter(destination), BridgeOperationAddInAdapter.ViewToContractAdapter(bridgeOperation));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse ShouldUploadItems(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider source, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider destination, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship relationship, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[] items)
        {
            return ShouldUploadItemsResponseAddInAdapter.ContractToViewAdapter(this._contract.ShouldUploadItems(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), IBridgeProviderAddInAdapter.ViewToContractAdapter(source), IBridgeProviderAddInAdapter.ViewToContractAdapter(destination), ProviderRelationshipAddInAdapter.ViewToContractAdapter(relationship), UploadableItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        public void UploadCompleted(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider source, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider destination, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship relationship, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[] items)
        {
            this._contract.UploadCompleted(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), IBridgeProviderAddInAdapter.ViewToContractAdapter(source), IBridgeProviderAddInAdapter.ViewToContractAdapter(destination), ProviderRelationshipAddInAdapter.ViewToContractAdapter(relationship), UploadedItemArrayAddInAdapter.ViewToContractAdapter(items));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState GetLocalState(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider primaryProvider, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item primaryItem, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider workspaceProvider, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item workspaceItem)
        {
            return LocalStateAddInAdapter.ContractToViewAdapter(this._contract.GetLocalState(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), IBridgeProviderAddInAdapter.ViewToContractAdapter(primaryProvider), ItemAddInAdapter.ViewToContractAdapter(primaryItem), IBridgeProviderAddInAdapter.ViewToContractAdapter(workspaceProvider), ItemAddInAdapter.ViewToContractAdapter(workspaceItem)));
        }
        
        internal ContractType GetSourceContract()
        {
            return this._contract;
        }
    }
}
