/*
 * Carries the handle of the parent window an operation runs under, as its only serialized value.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ExecutionContext
    {
        [DataMember]
        public IntPtr ParentWindowHandle { get; internal set; }
    }
}
