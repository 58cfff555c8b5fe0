namespace AutomationService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CommandStatus", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public enum CommandStatus : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failure = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Async = 2,
    }
}

namespace AutomationService {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class AutomationServiceClient : System.ServiceModel.ClientBase<IAutomationService>, IAutomationService {
        /// <remarks/>
        public AutomationServiceClient() : 
                base(AutomationServiceClient.GetDefaultBinding(), AutomationServiceClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.NetNamedPipeBinding_IAutomationService.ToString();
        }
        
        /// <remarks/>
        public AutomationServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(AutomationServiceClient.GetBindingForEndpoint(endpointConfiguration), AutomationServiceClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <remarks/>
        public AutomationServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(AutomationServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <remarks/>
        public AutomationServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(AutomationServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <remarks/>
        public AutomationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public bool IsInitialized() {
            return base.Channel.IsInitialized();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<bool> IsInitializedAsync() {
            return base.Channel.IsInitializedAsync();
        }
        
        /// <remarks/>
        public void GoOffline() {
            base.Channel.GoOffline();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task GoOfflineAsync() {
            return base.Channel.GoOfflineAsync();
        }
        
        /// <remarks/>
        public void GoOnline() {
            base.Channel.GoOnline();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task GoOnlineAsync() {
            return base.Channel.GoOnlineAsync();
        }
        
        /// <remarks/>
        public void CreateDriveSilently(ExecutionContext executionContext, System.Guid dataSourceDefinitionId, string driveName, string workspaceLocation, KeyValueProperty[] properties) {
            base.Channel.CreateDriveSilently(executionContext, dataSourceDefinitionId, driveName, workspaceLocation, properties);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task CreateDriveSilentlyAsync(ExecutionContext executionContext, System.Guid dataSourceDefinitionId, string driveName, string workspaceLocation, KeyValueProperty[] properties) {
            return base.Channel.CreateDriveSilentlyAsync(executionContext, dataSourceDefinitionId, driveName, workspaceLocation, properties);
        }
        
        /// <remarks/>
        public void ClearPUL(ExecutionContext executionContext) {
            base.Channel.ClearPUL(executionContext);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task ClearPULAsync(ExecutionContext executionContext) {
            return base.Channel.ClearPULAsync(executionContext);
        }
        
        /// <remarks/>
        public void HandleProtocol(ExecutionContext executionContext, string host, ExternalDataObject dataObject) {
            base.Channel.HandleProtocol(executionContext, host, dataObject);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task HandleProtocolAsync(ExecutionContext executionContext, string host, ExternalDataObject dataObject) {
            return base.Channel.HandleProtocolAsync(executionContext, host, dataObject);
        }
        
        /// <remarks/>
        public void ConfigureLogging(bool enableTrayLogging, string trayLogLevel, bool enableFsmLogging, string fsmLogLevel) {
            base.Channel.ConfigureLogging(enableTrayLogging, trayLogLevel, enableFsmLogging, fsmLogLevel);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task ConfigureLoggingAsync(bool enableTrayLogging, string trayLogLevel, bool enableFsmLogging, string fsmLogLevel) {
            return base.Channel.ConfigureLoggingAsync(enableTrayLogging, trayLogLevel, enableFsmLogging, fsmLogLevel);
        }
        
        /// <remarks/>
        public void Rename(ExecutionContext executionContext, ItemId itemToRename, string newName) {
            base.Channel.Rename(executionContext, itemToRename, newName);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task RenameAsync(ExecutionContext executionContext, ItemId itemToRename, string newName) {
            return base.Channel.RenameAsync(executionContext, itemToRename, newName);
        }
        
        /// <remarks/>
        public CommandResult Upload(ExecutionContext context, ItemId container, string path, ItemId[] children, ItemId[] circularReferencesToUploadedItem) {
            return base.Channel.Upload(context, container, path, children, circularReferencesToUploadedItem);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<CommandResult> UploadAsync(ExecutionContext context, ItemId container, string path, ItemId[] children, ItemId[] circularReferencesToUploadedItem) {
            return base.Channel.UploadAsync(context, container, path, children, circularReferencesToUploadedItem);
        }
        
        /// <remarks/>
        public Item GetOrCreateFolder(ExecutionContext context, ItemId parentFolder, string path) {
            return base.Channel.GetOrCreateFolder(context, parentFolder, path);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<Item> GetOrCreateFolderAsync(ExecutionContext context, ItemId parentFolder, string path) {
            return base.Channel.GetOrCreateFolderAsync(context, parentFolder, path);
        }
        
        /// <remarks/>
        public CloudReferenceResult[] GetCloudReferences(ExecutionContext context, ItemId file) {
            return base.Channel.GetCloudReferences(context, file);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<CloudReferenceResult[]> GetCloudReferencesAsync(ExecutionContext context, ItemId file) {
            return base.Channel.GetCloudReferencesAsync(context, file);
        }
        
        /// <remarks/>
        public LocalReferenceResult[] GetLocalReferences(ExecutionContext context, ItemId file) {
            return base.Channel.GetLocalReferences(context, file);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<LocalReferenceResult[]> GetLocalReferencesAsync(ExecutionContext context, ItemId file) {
            return base.Channel.GetLocalReferencesAsync(context, file);
        }
        
        /// <remarks/>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        /// <remarks/>
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.NetNamedPipeBinding_IAutomationService)) {
                System.ServiceModel.NetNamedPipeBinding result = new System.ServiceModel.NetNamedPipeBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.NetNamedPipeBinding_IAutomationService)) {
                return new System.ServiceModel.EndpointAddress("net.pipe://localhost/Autodesk/DesktopConnectorAutomationService");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return AutomationServiceClient.GetBindingForEndpoint(EndpointConfiguration.NetNamedPipeBinding_IAutomationService);
        }

        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return AutomationServiceClient.GetEndpointAddress(EndpointConfiguration.NetNamedPipeBinding_IAutomationService);
        }

        /// <remarks/>
        public enum EndpointConfiguration {
            
            /// <remarks/>
            NetNamedPipeBinding_IAutomationService,
        }
    }
}
