using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.2558.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType=true, Namespace="http://schemas.autodesk.com/dls/pdm/AppBridges/2016-09-28")]
    public partial class ApplicationSourcesApplicationVersionTitleAlgorithmsStartsWith {
        
        private FileExtensionsVisibility fileExtensionsInTitleField;
        
        private bool fileExtensionsInTitleFieldSpecified;

        /// <remarks/>
        [XmlAttribute()]
        public FileExtensionsVisibility FileExtensionsInTitle {
            get {
                return this.fileExtensionsInTitleField;
            }
            set {
                this.fileExtensionsInTitleField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnore()]
        public bool FileExtensionsInTitleSpecified {
            get {
                return this.fileExtensionsInTitleFieldSpecified;
            }
            set {
                this.fileExtensionsInTitleFieldSpecified = value;
            }
        }
    }
}
