/*
 * Flags enum used by the drop operations; each member is its own bit, so Copy|Move is 3 and None
 * (0) means no effect.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [Flags]
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    public enum DropEffect
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Copy = 1,
        
        [EnumMember]
        Move = 2,

        [EnumMember]
		Link = 4,
    }
}
