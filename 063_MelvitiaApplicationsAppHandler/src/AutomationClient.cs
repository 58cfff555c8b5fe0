using Melvitia.Applications.AppHandler.AutomationService;
using System;
using System.ServiceModel;
using Melvitia.Applications.AppHandler;

namespace Melvitia.Applications.AppHandler
{

    /// <summary>
    /// Service client for the Desktop Connector Automation service
    /// </summary>
    public sealed class AutomationClient : IDisposable
    {
        /// <summary>
        /// Created and opened in the constructor and closed only in Dispose, so one instance serves
        /// every call made inside a single using block.
        /// </summary>
        private readonly AutomationServiceClient _automationClient;

        internal const string Namespace = @"http://schemas.autodesk.com/ws/2014/02/11/Testing";
        internal const string Endpoint = @"net.pipe://localhost/Autodesk/DesktopConnectorAutomationService";
        /// <summary>
        /// Feeds all four binding timeouts, so a missing or stalled service fails after about 60
        /// seconds rather than hanging.
        /// </summary>
        private readonly int _secondsToWait = 60;


        /// <summary>
        /// Initializes a new instance of the <see cref="AutomationClient"/> class.
        /// </summary>
        public AutomationClient()
        {
            // Every quota is raised to int.MaxValue so large file names or payloads sent over the
            // pipe are not rejected by the default size limits.
            var namedPipeBinding = new NetNamedPipeBinding
            {
                ReaderQuotas = { MaxStringContentLength = int.MaxValue },
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = int.MaxValue,
                Namespace = Namespace,
                CloseTimeout = TimeSpan.FromSeconds(_secondsToWait),
                OpenTimeout = TimeSpan.FromSeconds(_secondsToWait),
                ReceiveTimeout = TimeSpan.FromSeconds(_secondsToWait),
                SendTimeout = TimeSpan.FromSeconds(_secondsToWait)
            };

            _automationClient = new AutomationServiceClient(namedPipeBinding, new EndpointAddress(Endpoint));
            
            // Opening here makes a missing endpoint throw EndpointNotFoundException from the
            // constructor, which ExecuteProtocol catches to show the not-running message.
            _automationClient.Open();
        }


        /// <summary>
        /// Closes the service
        /// </summary>
        public void Dispose()
        {
            // Close can throw if the channel is faulted; that exception is not handled here and
            // leaves this method.
            if (_automationClient != null)
                _automationClient.Close();
        }

        /// <summary>
        /// Determines whether Service is initialized.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the service is initialized; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsInitialized()
        {

            // getting message from Automation service.
            using (_automationClient.GetOperationContextScopeWithProcessIdHeader(new Uri(@"http://schemas.autodesk.com/ws/2014/02/11/Testing")))
            {
                // The call has to stay inside the using block so the ProcId header goes out with
                // this request and no other.
                return _automationClient.IsInitialized();
            }
            

        }

        /// <summary>
        /// Calls the service to handle the protocol
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="host">The protocol host.</param>
        /// <param name="externalDataObject">The external data object.</param>
        internal void HandleProtocol(AutomationService.ExecutionContext executionContext, string host, ExternalDataObject externalDataObject)
        {

            // getting message from Automation service.
            using (_automationClient.GetOperationContextScopeWithProcessIdHeader(new Uri(@"http://schemas.autodesk.com/ws/2014/02/11/Testing")))
            {
                // Same scoping as IsInitialized: the process id header applies only to the message
                // sent within this block.
                _automationClient.HandleProtocol(executionContext, host, externalDataObject);
            }

        }
    }
}
