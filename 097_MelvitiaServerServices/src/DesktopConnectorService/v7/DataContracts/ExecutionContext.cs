/*
 * Holds only the parent window handle for a v7 request. It has no ToTip, and a handle that is
 * never set stays IntPtr.Zero.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ExecutionContext
    {
        [DataMember]
        public IntPtr ParentWindowHandle { get; internal set; }
    }
}
