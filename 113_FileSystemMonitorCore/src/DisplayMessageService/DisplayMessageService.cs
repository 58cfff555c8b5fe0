#pragma warning disable 1591

namespace FileSystemMonitor.Core.DisplayMessageService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DisplayMessage", Namespace="http://schemas.autodesk.com/ws/2014/11/11/DisplayMessageService")]
    [System.SerializableAttribute()]
    public partial class DisplayMessage : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint CreateOptionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint CreateStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long CreationTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] DataBufferField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint DataBufferLengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint DesiredAccessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint DispositionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint FileAttributesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint FileNameLengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.IntPtr FileObjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long FileSizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.IntPtr FsContextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint InfoClassField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LastAccessTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LastWriteTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint LengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint MessageIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint MessageTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long OffsetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PathField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint ProcessIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint SharedAccessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] SidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint SidLengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint ThreadIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TransactionTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private uint VerificationNumberField;

        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint CreateOptions {
            get {
                return this.CreateOptionsField;
            }
            set {
                if ((this.CreateOptionsField.Equals(value) != true)) {
                    this.CreateOptionsField = value;
                    this.RaisePropertyChanged("CreateOptions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint CreateStatus {
            get {
                return this.CreateStatusField;
            }
            set {
                if ((this.CreateStatusField.Equals(value) != true)) {
                    this.CreateStatusField = value;
                    this.RaisePropertyChanged("CreateStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long CreationTime {
            get {
                return this.CreationTimeField;
            }
            set {
                if ((this.CreationTimeField.Equals(value) != true)) {
                    this.CreationTimeField = value;
                    this.RaisePropertyChanged("CreationTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] DataBuffer {
            get {
                return this.DataBufferField;
            }
            set {
                if ((object.ReferenceEquals(this.DataBufferField, value) != true)) {
                    this.DataBufferField = value;
                    this.RaisePropertyChanged("DataBuffer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint DataBufferLength {
            get {
                return this.DataBufferLengthField;
            }
            set {
                if ((this.DataBufferLengthField.Equals(value) != true)) {
                    this.DataBufferLengthField = value;
                    this.RaisePropertyChanged("DataBufferLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint DesiredAccess {
            get {
                return this.DesiredAccessField;
            }
            set {
                if ((this.DesiredAccessField.Equals(value) != true)) {
                    this.DesiredAccessField = value;
                    this.RaisePropertyChanged("DesiredAccess");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint Disposition {
            get {
                return this.DispositionField;
            }
            set {
                if ((this.DispositionField.Equals(value) != true)) {
                    this.DispositionField = value;
                    this.RaisePropertyChanged("Disposition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint FileAttributes {
            get {
                return this.FileAttributesField;
            }
            set {
                if ((this.FileAttributesField.Equals(value) != true)) {
                    this.FileAttributesField = value;
                    this.RaisePropertyChanged("FileAttributes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FileNameField, value) != true)) {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint FileNameLength {
            get {
                return this.FileNameLengthField;
            }
            set {
                if ((this.FileNameLengthField.Equals(value) != true)) {
                    this.FileNameLengthField = value;
                    this.RaisePropertyChanged("FileNameLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.IntPtr FileObject {
            get {
                return this.FileObjectField;
            }
            set {
                if ((this.FileObjectField.Equals(value) != true)) {
                    this.FileObjectField = value;
                    this.RaisePropertyChanged("FileObject");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSize {
            get {
                return this.FileSizeField;
            }
            set {
                if ((this.FileSizeField.Equals(value) != true)) {
                    this.FileSizeField = value;
                    this.RaisePropertyChanged("FileSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.IntPtr FsContext {
            get {
                return this.FsContextField;
            }
            set {
                if ((this.FsContextField.Equals(value) != true)) {
                    this.FsContextField = value;
                    this.RaisePropertyChanged("FsContext");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint InfoClass {
            get {
                return this.InfoClassField;
            }
            set {
                if ((this.InfoClassField.Equals(value) != true)) {
                    this.InfoClassField = value;
                    this.RaisePropertyChanged("InfoClass");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long LastAccessTime {
            get {
                return this.LastAccessTimeField;
            }
            set {
                if ((this.LastAccessTimeField.Equals(value) != true)) {
                    this.LastAccessTimeField = value;
                    this.RaisePropertyChanged("LastAccessTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long LastWriteTime {
            get {
                return this.LastWriteTimeField;
            }
            set {
                if ((this.LastWriteTimeField.Equals(value) != true)) {
                    this.LastWriteTimeField = value;
                    this.RaisePropertyChanged("LastWriteTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint Length {
            get {
                return this.LengthField;
            }
            set {
                if ((this.LengthField.Equals(value) != true)) {
                    this.LengthField = value;
                    this.RaisePropertyChanged("Length");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint MessageId {
            get {
                return this.MessageIdField;
            }
            set {
                if ((this.MessageIdField.Equals(value) != true)) {
                    this.MessageIdField = value;
                    this.RaisePropertyChanged("MessageId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint MessageType {
            get {
                return this.MessageTypeField;
            }
            set {
                if ((this.MessageTypeField.Equals(value) != true)) {
                    this.MessageTypeField = value;
                    this.RaisePropertyChanged("MessageType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Offset {
            get {
                return this.OffsetField;
            }
            set {
                if ((this.OffsetField.Equals(value) != true)) {
                    this.OffsetField = value;
                    this.RaisePropertyChanged("Offset");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                if ((object.ReferenceEquals(this.PathField, value) != true)) {
                    this.PathField = value;
                    this.RaisePropertyChanged("Path");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint ProcessId {
            get {
                return this.ProcessIdField;
            }
            set {
                if ((this.ProcessIdField.Equals(value) != true)) {
                    this.ProcessIdField = value;
                    this.RaisePropertyChanged("ProcessId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint SharedAccess {
            get {
                return this.SharedAccessField;
            }
            set {
                if ((this.SharedAccessField.Equals(value) != true)) {
                    this.SharedAccessField = value;
                    this.RaisePropertyChanged("SharedAccess");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Sid {
            get {
                return this.SidField;
            }
            set {
                if ((object.ReferenceEquals(this.SidField, value) != true)) {
                    this.SidField = value;
                    this.RaisePropertyChanged("Sid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint SidLength {
            get {
                return this.SidLengthField;
            }
            set {
                if ((this.SidLengthField.Equals(value) != true)) {
                    this.SidLengthField = value;
                    this.RaisePropertyChanged("SidLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint ThreadId {
            get {
                return this.ThreadIdField;
            }
            set {
                if ((this.ThreadIdField.Equals(value) != true)) {
                    this.ThreadIdField = value;
                    this.RaisePropertyChanged("ThreadId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TransactionTime {
            get {
                return this.TransactionTimeField;
            }
            set {
                if ((this.TransactionTimeField.Equals(value) != true)) {
                    this.TransactionTimeField = value;
                    this.RaisePropertyChanged("TransactionTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint VerificationNumber {
            get {
                return this.VerificationNumberField;
            }
            set {
                if ((this.VerificationNumberField.Equals(value) != true)) {
                    this.VerificationNumberField = value;
                    this.RaisePropertyChanged("VerificationNumber");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;

            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}


namespace FileSystemMonitor.Core.DisplayMessageService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class DisplayMessageServiceClient : System.ServiceModel.ClientBase<FileSystemMonitor.Core.DisplayMessageService.IDisplayMessageService>, FileSystemMonitor.Core.DisplayMessageService.IDisplayMessageService {
        
        public DisplayMessageServiceClient() {
        }
        
        public DisplayMessageServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DisplayMessageServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DisplayMessageServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DisplayMessageServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool Ping() {
            return base.Channel.Ping();
        }
        
        public System.Threading.Tasks.Task<bool> PingAsync() {
            return base.Channel.PingAsync();
        }
        
        public void SendDisplayMessageToViewer(DisplayMessage displayMessage) {
            base.Channel.SendDisplayMessageToViewer(displayMessage);
        }
        
        public System.Threading.Tasks.Task SendDisplayMessageToViewerAsync(DisplayMessage displayMessage) {
            return base.Channel.SendDisplayMessageToViewerAsync(displayMessage);
        }
    }
}
#pragma warning restore 1591
