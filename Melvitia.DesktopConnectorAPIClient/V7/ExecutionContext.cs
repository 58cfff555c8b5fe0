using System;
using System.Runtime.Serialization;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>Where a call comes from: the window to own any UI the service shows (none here).</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class ExecutionContext
    {
        [DataMember]
        public IntPtr ParentWindowHandle { get; set; }
    }
}
