using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [HostAdapter]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDataSourceBridgeContractToViewHostAdapter : IDataSourceBridge
    {
        private Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge _contract;

        private ContractHandle _handle;

        static IDataSourceBridgeContractToViewHostAdapter()
        {
        }

        public IDataSourceBridgeContractToViewHostAdapter(Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void InitializeBridge(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger logger)
        {
            _contract.InitializeBridge(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ILoggerHostAdapter.ViewToContractAdapter(logger));
        }

        public bool SupportsProviders(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation source, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeProviderInformation destination, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.BridgeOperation bridgeOperation)
        {
            return _contract.SupportsProviders(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), BridgeProviderInformationHostAdapter.ViewToContractAdapter(source), BridgeProviderInformationHostAdapter.ViewToContractAdapter(destination), BridgeOperationHostAdapter.ViewToContractAdapter(bridgeOperation));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ShouldUploadItemsResponse ShouldUploadItems(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider source, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider destination, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship relationship, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadableItem[] items)
        {
            return ShouldUploadItemsResponseHostAdapter.ContractToViewAdapter(_contract.ShouldUploadItems(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), IBridgeProviderHostAdapter.ViewToContractAdapter(source), IBridgeProviderHostAdapter.ViewToContractAdapter(destination), ProviderRelationshipHostAdapter.ViewToContractAdapter(relationship), UploadableItemArrayHostAdapter.ViewToContractAdapter(items)));
        }

        public void UploadCompleted(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider source, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider destination, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship relationship, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem[] items)
        {
            _contract.UploadCompleted(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), IBridgeProviderHostAdapter.ViewToContractAdapter(source), IBridgeProviderHostAdapter.ViewToContractAdapter(destination), ProviderRelationshipHostAdapter.ViewToContractAdapter(relationship), UploadedItemArrayHostAdapter.ViewToContractAdapter(items));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState GetLocalState(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider primaryProvider, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item primaryItem, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IBridgeProvider workspaceProvider, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item workspaceItem)
        {
            return LocalStateHostAdapter.ContractToViewAdapter(_contract.GetLocalState(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), IBridgeProviderHostAdapter.ViewToContractAdapter(primaryProvider), ItemHostAdapter.ViewToContractAdapter(primaryItem), IBridgeProviderHostAdapter.ViewToContractAdapter(workspaceProvider), ItemHostAdapter.ViewToContractAdapter(workspaceItem)));
        }

        internal Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge GetSourceContract()
        {
            return _contract;
        }
    }
}
