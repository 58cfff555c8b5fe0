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
    public partial class ApplicationSourcesApplication {
        
        private ApplicationSourcesApplicationVersion[] versionField;
        
        private string processNameField;

        /// <remarks/>
        [XmlElement("Version")]
        public ApplicationSourcesApplicationVersion[] Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttribute()]
        public string ProcessName {
            get {
                return this.processNameField;
            }
            set {
                this.processNameField = value;
            }
        }
    }
}
