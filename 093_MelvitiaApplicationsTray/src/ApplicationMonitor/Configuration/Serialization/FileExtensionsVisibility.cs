using System;
using System.Xml.Serialization;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.2558.0")]
    [Serializable()]
    [XmlType(Namespace="http://schemas.autodesk.com/dls/pdm/AppBridges/2016-09-28")]
    public enum FileExtensionsVisibility {
        
        /// <remarks/>
        Hidden,
        
        /// <remarks/>
        Shown,
        
        /// <remarks/>
        Both,
    }
}
