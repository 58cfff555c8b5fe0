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
    [XmlRoot(Namespace="http://schemas.autodesk.com/dls/pdm/AppBridges/2016-09-28", IsNullable=false)]
    public partial class ApplicationSources {
        
        private ApplicationSourcesApplication[] applicationsField;

        /// <remarks/>
        [XmlArrayItem("Application", IsNullable=false)]
        public ApplicationSourcesApplication[] Applications {
            get {
                return this.applicationsField;
            }
            set {
                this.applicationsField = value;
            }
        }
    }
}
