/*
 * Combinable bit flags for drop effects. For example, Copy | Move is 3, and None is 0 with no bits
 * set.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
    [DataContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    [Flags]
    public enum DropEffect
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Copy = 1,
        [EnumMember]
        Move = 2,
        [EnumMember]
        Link = 4
    }

}
