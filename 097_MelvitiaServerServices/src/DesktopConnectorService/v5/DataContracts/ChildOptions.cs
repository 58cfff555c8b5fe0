/*
 * Selects whether GetChildren returns containers only or all children; numbering starts at 1, so 0
 * has no name.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal enum ChildOptions
    {
        [EnumMember]
        ContainersOnly = 1,

        [EnumMember]
        All = 2
    }
}
