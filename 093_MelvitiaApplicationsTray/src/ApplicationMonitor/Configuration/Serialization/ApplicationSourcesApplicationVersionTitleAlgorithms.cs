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
    public partial class ApplicationSourcesApplicationVersionTitleAlgorithms {
        
        private ApplicationSourcesApplicationVersionTitleAlgorithmsStartsWith startsWithField;
        
        private ApplicationSourcesApplicationVersionTitleAlgorithmsExactMatch exactMatchField;

        /// <remarks/>
        public ApplicationSourcesApplicationVersionTitleAlgorithmsStartsWith StartsWith {
            get {
                return this.startsWithField;
            }
            set {
                this.startsWithField = value;
            }
        }

        /// <remarks/>
        public ApplicationSourcesApplicationVersionTitleAlgorithmsExactMatch ExactMatch {
            get {
                return this.exactMatchField;
            }
            set {
                this.exactMatchField = value;
            }
        }
    }
}
