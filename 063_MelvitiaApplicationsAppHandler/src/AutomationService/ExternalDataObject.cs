namespace Melvitia.Applications.AppHandler.AutomationService {

    /// <summary>
    /// The data a "cdx:" link hands to the automation service: the file name and its Base64 data.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExternalDataObject", Namespace="http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class ExternalDataObject : object {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName { get; set; }
    }
}
