using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
using System;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDataSourceBridgeViewToContractHostAdapter : ContractBase, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge
    {
        private IDataSourceBridge _view;

        public IDataSourceBridgeViewToContractHostAdapter(IDataSourceBridge view)
        {
            _view = view;
        }

        public virtual void InitializeBridge(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger logger)
        {
            _view.InitializeBridge(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ILoggerHostAdapter.ContractToViewAdapter(logger));
        }

        public virtual System.Boolean SupportsProviders(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation source, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.BridgeProviderInformation destination, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.BridgeOperation bridgeOperation)
        {
            return _view.SupportsProviders(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), BridgeProviderInformationHostAdapter.ContractToViewAdapter(source), BridgeProviderInformationHostAdapter.ContractToViewAdapter(destination), BridgeOperationHostAdapter.ContractToViewAdapter(bridgeOperation));
        }

        public virtual Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ShouldUploadItemsResponse ShouldUploadItems(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider source, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider destination, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship relationship, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadableItem[] items)
        {
            return ShouldUploadItemsResponseHostAdapter.ViewToContractAdapter(_view.ShouldUploadItems(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), IBridgeProviderHostAdapter.ContractToViewAdapter(source), IBridgeProviderHostAdapter.ContractToViewAdapter(destination), ProviderRelationshipHostAdapter.ContractToViewAdapter(relationship), UploadableItemArrayHostAdapter.ContractToViewAdapter(items)));
        }

        public virtual void UploadCompleted(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider source, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider destination, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.ProviderRelationship relationship, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] items)
        {
            _view.UploadCompleted(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), IBridgeProviderHostAdapter.ContractToViewAdapter(source), IBridgeProviderHostAdapter.ContractToViewAdapter(destination), ProviderRelationshipHostAdapter.ContractToViewAdapter(relationship), UploadedItemArrayHostAdapter.ContractToViewAdapter(items));
        }

        public virtual Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.LocalState GetLocalState(Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider primaryProvider, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract primaryItem, Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider.IBridgeProvider workspaceProvider, Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract workspaceItem)
        {
            return LocalStateHostAdapter.ViewToContractAdapter(_view.GetLocalState(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), IBridgeProviderHostAdapter.ContractToViewAdapter(primaryProvider), ItemHostAdapter.ContractToViewAdapter(primaryItem), IBridgeProviderHostAdapter.ContractToViewAdapter(workspaceProvider), ItemHostAdapter.ContractToViewAdapter(workspaceItem)));
        }

        internal IDataSourceBridge GetSourceView()
        {
            return _view;
        }
    }
}
