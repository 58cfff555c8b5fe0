/*
 * Carries only the parent window handle for an execution request, and only this assembly can set
 * it.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class ExecutionContext
    {
        [DataMember]
        public IntPtr ParentWindowHandle { get; internal set; }
    }
}
