/*
 * Gives a command's outcome in the v3 contract. Members are 0, 1 and 2, so Success is the default
 * value.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{

    [DataContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    internal enum CommandStatus
    {
        [EnumMember]
        Success,
        [EnumMember]
        Failure,
        [EnumMember]
        Async
    }

}
