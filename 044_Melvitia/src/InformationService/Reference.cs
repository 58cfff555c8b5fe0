namespace InformationService {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Melvitia.Common.Contracts.Interfaces;
    
    /// <summary>
    /// AutodeskDriveServiceInformation Data Structure
    /// Namespace: http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="AutodeskDriveServiceInformation", Namespace="http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1")]
    internal class AutodeskDriveServiceInformation {
        
        private int CurrentMinorVersionField;
        
        private int CurrentVersionField;
        
        private int MinimumVersionField;
        
        private RunningState RunningStateField;
        
        [DataMember()]
        internal int CurrentMinorVersion {
            get {
                return this.CurrentMinorVersionField;
            }
            set {
                this.CurrentMinorVersionField = value;
            }
        }
        
        [DataMember()]
        internal int CurrentVersion {
            get {
                return this.CurrentVersionField;
            }
            set {
                this.CurrentVersionField = value;
            }
        }
        
        [DataMember()]
        internal int MinimumVersion {
            get {
                return this.MinimumVersionField;
            }
            set {
                this.MinimumVersionField = value;
            }
        }
        
        [DataMember()]
        internal RunningState RunningState {
            get {
                return this.RunningStateField;
            }
            set {
                this.RunningStateField = value;
            }
        }
    }
    
    /// <summary>
    /// ProviderFault Data Structure
    /// Namespace: http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="ProviderFault", Namespace="http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service")]
    internal class ProviderFault {
        
        private string DetailsField;
        
        private string ExpectedErrorCodeField;
        
        private string ExpectedErrorSourceField;
        
        private bool IsAuthenticationFaultField;
        
        private string ProviderField;
        
        private string ReasonField;
        
        private bool UserCancelledAuthenticationField;
        
        [DataMember()]
        internal string Details {
            get {
                return this.DetailsField;
            }
            set {
                this.DetailsField = value;
            }
        }
        
        [DataMember()]
        internal string ExpectedErrorCode {
            get {
                return this.ExpectedErrorCodeField;
            }
            set {
                this.ExpectedErrorCodeField = value;
            }
        }
        
        [DataMember()]
        internal string ExpectedErrorSource {
            get {
                return this.ExpectedErrorSourceField;
            }
            set {
                this.ExpectedErrorSourceField = value;
            }
        }
        
        [DataMember()]
        internal bool IsAuthenticationFault {
            get {
                return this.IsAuthenticationFaultField;
            }
            set {
                this.IsAuthenticationFaultField = value;
            }
        }
        
        [DataMember()]
        internal string Provider {
            get {
                return this.ProviderField;
            }
            set {
                this.ProviderField = value;
            }
        }
        
        [DataMember()]
        internal string Reason {
            get {
                return this.ReasonField;
            }
            set {
                this.ReasonField = value;
            }
        }
        
        [DataMember()]
        internal bool UserCancelledAuthentication {
            get {
                return this.UserCancelledAuthenticationField;
            }
            set {
                this.UserCancelledAuthenticationField = value;
            }
        }
    }
    
    /// <summary>
    /// MelvitiaFault Data Structure
    /// Namespace: http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContract(Name="MelvitiaFault", Namespace="http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service")]
    internal class MelvitiaFault {
        
        private string DetailsField;
        
        private string ExpectedErrorCodeField;
        
        private string ExpectedErrorSourceField;
        
        [DataMember()]
        internal string Details {
            get {
                return this.DetailsField;
            }
            set {
                this.DetailsField = value;
            }
        }
        
        [DataMember()]
        internal string ExpectedErrorCode {
            get {
                return this.ExpectedErrorCodeField;
            }
            set {
                this.ExpectedErrorCodeField = value;
            }
        }
        
        [DataMember()]
        internal string ExpectedErrorSource {
            get {
                return this.ExpectedErrorSourceField;
            }
            set {
                this.ExpectedErrorSourceField = value;
            }
        }
    }
    
    /// <summary>
    /// AutodeskDriveInformationServiceClient 
    /// Namespace: http://schemas.autodesk.com/ws/AutodeskDriveService/v2
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    internal class AutodeskDriveInformationServiceClient : System.ServiceModel.ClientBase<IAutodeskDriveInformationService>, IAutodeskDriveInformationService, System.IDisposable {
        
        /// <summary>
        /// Public Namespace used for all services and messages
        /// </summary>
        internal const string Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2";
        
        /// <summary>
        /// Default endpoint address for all services 
        /// </summary>
        internal const string ClientEndpoint = "net.pipe://localhost/Autodesk/InformationService/v1";
        
        public enum EndpointConfiguration {
            
            /// <summary>
            /// NetNamedPipeBinding_IAutodeskDriveInformationService 
            /// </summary>
            NetNamedPipeBinding_IAutodeskDriveInformationService,
        }
        
        /// <summary>
        /// AutodeskDriveInformationServiceClient 
        /// </summary>
        public AutodeskDriveInformationServiceClient() : 
                base(AutodeskDriveInformationServiceClient.GetDefaultBinding(), AutodeskDriveInformationServiceClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.NetNamedPipeBinding_IAutodeskDriveInformationService.ToString();
        }
        
        /// <summary>
        /// AutodeskDriveInformationServiceClient 
        /// </summary>
        public AutodeskDriveInformationServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(AutodeskDriveInformationServiceClient.GetBindingForEndpoint(endpointConfiguration), AutodeskDriveInformationServiceClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <summary>
        /// AutodeskDriveInformationServiceClient 
        /// </summary>
        public AutodeskDriveInformationServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(AutodeskDriveInformationServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <summary>
        /// AutodeskDriveInformationServiceClient 
        /// </summary>
        public AutodeskDriveInformationServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(AutodeskDriveInformationServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <summary>
        /// AutodeskDriveInformationServiceClient 
        /// </summary>
        public AutodeskDriveInformationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public AutodeskDriveServiceInformation Discover() {
            return base.Channel.Discover();
        }
        
        public System.Threading.Tasks.Task<AutodeskDriveServiceInformation> DiscoverAsync() {
            return base.Channel.DiscoverAsync();
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.NetNamedPipeBinding_IAutodeskDriveInformationService)) {
                System.ServiceModel.NetNamedPipeBinding result = new System.ServiceModel.NetNamedPipeBinding();
                result.MaxBufferSize = System.Int32.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.NetNamedPipeBinding_IAutodeskDriveInformationService)) {
                return new System.ServiceModel.EndpointAddress(ClientEndpoint);
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return AutodeskDriveInformationServiceClient.GetBindingForEndpoint(EndpointConfiguration.NetNamedPipeBinding_IAutodeskDriveInformationService);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return AutodeskDriveInformationServiceClient.GetEndpointAddress(EndpointConfiguration.NetNamedPipeBinding_IAutodeskDriveInformationService);
        }
        
        void System.IDisposable.Dispose() {
            this.Dispose(true);
        }
        
        ~AutodeskDriveInformationServiceClient() {
            this.Dispose(false);
        }
        
        /// <summary> Creates new instance of AutodeskDriveInformationServiceClient </summary>
        internal static AutodeskDriveInformationServiceClient CreateInstance() {
            System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.MaxReceivedMessageSize = 2147483647;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = 2147483647;
            binding.Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1";
            binding.SendTimeout = System.TimeSpan.MaxValue;
            binding.ReceiveTimeout = System.TimeSpan.MaxValue;
            binding.OpenTimeout = System.TimeSpan.MaxValue;
            binding.CloseTimeout = System.TimeSpan.MaxValue;
            AutodeskDriveInformationServiceClient result = new AutodeskDriveInformationServiceClient(binding, new System.ServiceModel.EndpointAddress(ClientEndpoint));
            System.ServiceModel.IContextChannel contextChannel = (result.Channel as System.ServiceModel.IContextChannel);
            if ((contextChannel != null)) {
                contextChannel.OperationTimeout = System.TimeSpan.MaxValue;
            }
            return result;
        }

        protected virtual void Dispose(bool disposing) {
            if ((disposing == false)) {
                return;
            }
            bool flag = (this.State == System.ServiceModel.CommunicationState.Closed);
            try {
                if ((flag == false) 
                            && (this.State != System.ServiceModel.CommunicationState.Faulted)) {
                    this.Close();
                    flag = true;
                }
            }
            finally {
                if ((flag == false)) {
                    this.Abort();
                }
            }
        }
    }
}
