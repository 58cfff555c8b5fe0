namespace AutomationService {
    /// <summary>
    /// The automation service contract the client calls (sync and task-based forms share one operation).
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService", ConfigurationName="AutomationService.IAutomationService")]
    public interface IAutomationService {

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/IsInitialized", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/IsInitializedResponse")]
        bool IsInitialized();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/IsInitialized", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/IsInitializedResponse")]
        System.Threading.Tasks.Task<bool> IsInitializedAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOffline", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOfflineResponse")]
        void GoOffline();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOffline", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOfflineResponse")]
        System.Threading.Tasks.Task GoOfflineAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOnline", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOnlineResponse")]
        void GoOnline();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOnline", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GoOnlineResponse")]
        System.Threading.Tasks.Task GoOnlineAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/CreateDriveSilently", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/CreateDriveSilentlyResponse")]
        void CreateDriveSilently(ExecutionContext executionContext, System.Guid dataSourceDefinitionId, string driveName, string workspaceLocation, KeyValueProperty[] properties);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/CreateDriveSilently", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/CreateDriveSilentlyResponse")]
        System.Threading.Tasks.Task CreateDriveSilentlyAsync(ExecutionContext executionContext, System.Guid dataSourceDefinitionId, string driveName, string workspaceLocation, KeyValueProperty[] properties);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ClearPUL", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ClearPULResponse")]
        void ClearPUL(ExecutionContext executionContext);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ClearPUL", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ClearPULResponse")]
        System.Threading.Tasks.Task ClearPULAsync(ExecutionContext executionContext);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/HandleProtocol", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/HandleProtocolResponse")]
        void HandleProtocol(ExecutionContext executionContext, string host, ExternalDataObject dataObject);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/HandleProtocol", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/HandleProtocolResponse")]
        System.Threading.Tasks.Task HandleProtocolAsync(ExecutionContext executionContext, string host, ExternalDataObject dataObject);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ConfigureLogging", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ConfigureLoggingResponse")]
        void ConfigureLogging(bool enableTrayLogging, string trayLogLevel, bool enableFsmLogging, string fsmLogLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ConfigureLogging", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/ConfigureLoggingResponse")]
        System.Threading.Tasks.Task ConfigureLoggingAsync(bool enableTrayLogging, string trayLogLevel, bool enableFsmLogging, string fsmLogLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/Rename", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/RenameResponse")]
        void Rename(ExecutionContext executionContext, ItemId itemToRename, string newName);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/Rename", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/RenameResponse")]
        System.Threading.Tasks.Task RenameAsync(ExecutionContext executionContext, ItemId itemToRename, string newName);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/Upload", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/UploadResponse")]
        CommandResult Upload(ExecutionContext context, ItemId container, string path, ItemId[] children, ItemId[] circularReferencesToUploadedItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/Upload", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/UploadResponse")]
        System.Threading.Tasks.Task<CommandResult> UploadAsync(ExecutionContext context, ItemId container, string path, ItemId[] children, ItemId[] circularReferencesToUploadedItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetOrCreateFolder", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetOrCreateFolderResponse")]
        Item GetOrCreateFolder(ExecutionContext context, ItemId parentFolder, string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetOrCreateFolder", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetOrCreateFolderResponse")]
        System.Threading.Tasks.Task<Item> GetOrCreateFolderAsync(ExecutionContext context, ItemId parentFolder, string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetCloudReferences", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetCloudReferencesResponse")]
        CloudReferenceResult[] GetCloudReferences(ExecutionContext context, ItemId file);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetCloudReferences", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetCloudReferencesResponse")]
        System.Threading.Tasks.Task<CloudReferenceResult[]> GetCloudReferencesAsync(ExecutionContext context, ItemId file);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetLocalReferences", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetLocalReferencesResponse")]
        LocalReferenceResult[] GetLocalReferences(ExecutionContext context, ItemId file);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetLocalReferences", ReplyAction="http://schemas.autodesk.com/ws/DesktopConnectorAutomationService/IAutomationService/GetLocalReferencesResponse")]
        System.Threading.Tasks.Task<LocalReferenceResult[]> GetLocalReferencesAsync(ExecutionContext context, ItemId file);
    }
}
