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
    public partial class ApplicationSourcesApplicationVersion {
        
        private ApplicationSourcesApplicationVersionTitleAlgorithms titleAlgorithmsField;
        
        private string minimumVersionField;
        
        private MonitorType monitorTypeField;
        
        private bool enabledField;

        private bool enabledFieldSpecified;
        
        private bool trackReferencesField;
        
        private bool trackReferencesFieldSpecified;

        /// <remarks/>
        public ApplicationSourcesApplicationVersionTitleAlgorithms TitleAlgorithms {
            get {
                return this.titleAlgorithmsField;
            }
            set {
                this.titleAlgorithmsField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public string MinimumVersion {
            get {
                return this.minimumVersionField;
            }
            set {
                this.minimumVersionField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public MonitorType MonitorType {
            get {
                return this.monitorTypeField;
            }
            set {
                this.monitorTypeField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnore()]
        public bool EnabledSpecified {
            get {
                return this.enabledFieldSpecified;
            }
            set {
                this.enabledFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public bool TrackReferences {
            get {
                return this.trackReferencesField;
            }
            set {
                this.trackReferencesField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnore()]
        public bool TrackReferencesSpecified {
            get {
                return this.trackReferencesFieldSpecified;
            }
            set {
                this.trackReferencesFieldSpecified = value;
            }
        }
    }
}
