namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IDataSourceBridge
    {
        void InitializeBridge(ExecutionContext executionContext, ILogger logger);
        
        bool SupportsProviders(ExecutionContext executionContext, BridgeProviderInformation source, BridgeProviderInformation destination, BridgeOperation bridgeOperation);
        
        ShouldUploadItemsResponse ShouldUploadItems(ExecutionContext executionContext, IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship, UploadableItem[] items);
        
        void UploadCompleted(ExecutionContext executionContext, IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship, UploadedItem[] items);
        
        LocalState GetLocalState(ExecutionContext executionContext, IBridgeProvider primaryProvider, Item primaryItem, IBridgeProvider workspaceProvider, Item workspaceItem);
    }
}
