namespace Melvitia.Applications.AppHandler.AutomationService {

    /// <summary>
    /// Client of the automation service for the calls the protocol handler makes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class AutomationServiceClient : System.ServiceModel.ClientBase<IAutomationService>, IAutomationService {

        public AutomationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public void HandleProtocol(ExecutionContext executionContext, string host, ExternalDataObject externalDataObject) {
            base.Channel.HandleProtocol(executionContext, host, externalDataObject);
        }

        public System.Threading.Tasks.Task HandleProtocolAsync(ExecutionContext executionContext, string host, ExternalDataObject externalDataObject) {
            return base.Channel.HandleProtocolAsync(executionContext, host, externalDataObject);
        }

        public bool IsInitialized() {
            return base.Channel.IsInitialized();
        }

        public System.Threading.Tasks.Task<bool> IsInitializedAsync() {
            return base.Channel.IsInitializedAsync();
        }
    }
}
