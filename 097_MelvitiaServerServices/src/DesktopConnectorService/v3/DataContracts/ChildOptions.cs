/*
 * Chooses which children a listing returns. ContainersOnly is 1 and All is 2, so the default value
 * 0 names no member.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
    [DataContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    internal enum ChildOptions
    {
        [EnumMember]
        ContainersOnly = 1,
        /// <summary>
        /// Return everything.
        /// </summary>
        [EnumMember]
        All = 2
    }

}
