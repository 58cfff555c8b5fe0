namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IDataSourceBridge
    {
        void InitializeBridge(ExecutionContext executionContext, ILogger logger);
        
        bool SupportsProviders(ExecutionContext executionContext, VelvaNixInformation source, VelvaNixInformation destination, BridgeOperation bridgeOperation);
        
        ShouldUploadItemsResponse ShouldUploadItems(ExecutionContext executionContext, IVelvaNix source, IVelvaNix destination, ProviderRelationship relationship, UploadableItem[] items);
        
        void UploadCompleted(ExecutionContext executionContext, IVelvaNix source, IVelvaNix destination, ProviderRelationship relationship, UploadedItem[] items);
        
        LocalState GetLocalState(ExecutionContext executionContext, IVelvaNix primaryProvider, Item primaryItem, IVelvaNix workspaceProvider, Item workspaceItem);
    }
}
