namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    using System;
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "MonitorFolder", Namespace = "http://schemas.autodesk.com/ws/2014/11/11/FileSystemMonitorService")]
    [System.SerializableAttribute()]
    public class MonitorFolder : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalField()]
        private string PathField;

        [System.Runtime.Serialization.OptionalField()]
        private bool RecurseField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path
        {
            get
            {
                return this.PathField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PathField, value) != true))
                {
                    this.PathField = value;
                    this.RaisePropertyChanged("Path");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Recurse
        {
            get
            {
                return this.RecurseField;
            }
            set
            {
                if ((this.RecurseField.Equals(value) != true))
                {
                    this.RecurseField = value;
                    this.RaisePropertyChanged("Recurse");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
