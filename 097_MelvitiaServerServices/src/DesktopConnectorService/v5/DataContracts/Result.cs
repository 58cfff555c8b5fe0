/*
 * Wire status codes numbered 1 to 8, with Success as 1; zero has no member, so a default Result is
 * none of the named outcomes.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal enum Result
    {
        [EnumMember]
        Success = 1,

        [EnumMember]
        NotLoggedIn = 2,

        [EnumMember]
        UnmountedDrive = 3,

        [EnumMember]
        DriveOffline = 4,

        [EnumMember]
        DriveNotFound = 5,

        [EnumMember]
        ItemNotFound = 6,

        [EnumMember]
        Unknown = 7,

        [EnumMember]
        NotSupported = 8
    }
}
