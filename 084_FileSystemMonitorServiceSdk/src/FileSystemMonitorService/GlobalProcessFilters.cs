using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "GlobalProcessFilters", Namespace = "http://schemas.autodesk.com/ws/2014/11/11/FileSystemMonitorService")]
    [System.SerializableAttribute()]
    public class GlobalProcessFilters : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalField()]
        private bool AllowFilesWithoutExtensionField;

        [System.Runtime.Serialization.OptionalField()]
        private string[] FileExtensionsField;

        [System.Runtime.Serialization.OptionalField()]
        private string[] FileNameContainsField;

        [System.Runtime.Serialization.OptionalField()]
        private string[] FileNamesField;

        [System.Runtime.Serialization.OptionalField()]
        private string[] PathContainsField;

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
        public bool AllowFilesWithoutExtension
        {
            get
            {
                return this.AllowFilesWithoutExtensionField;
            }
            set
            {
                if ((this.AllowFilesWithoutExtensionField.Equals(value) != true))
                {
                    this.AllowFilesWithoutExtensionField = value;
                    this.RaisePropertyChanged("AllowFilesWithoutExtension");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FileExtensions
        {
            get
            {
                return this.FileExtensionsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FileExtensionsField, value) != true))
                {
                    this.FileExtensionsField = value;
                    this.RaisePropertyChanged("FileExtensions");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FileNameContains
        {
            get
            {
                return this.FileNameContainsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FileNameContainsField, value) != true))
                {
                    this.FileNameContainsField = value;
                    this.RaisePropertyChanged("FileNameContains");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FileNames
        {
            get
            {
                return this.FileNamesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FileNamesField, value) != true))
                {
                    this.FileNamesField = value;
                    this.RaisePropertyChanged("FileNames");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PathContains
        {
            get
            {
                return this.PathContainsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PathContainsField, value) != true))
                {
                    this.PathContainsField = value;
                    this.RaisePropertyChanged("PathContains");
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
