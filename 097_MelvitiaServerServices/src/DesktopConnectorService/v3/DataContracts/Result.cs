/*
 * Outcome codes, used for example as TranslationResult.ItemResult. Success is 1 and the rest
 * follow up to NotSupported at 8, so 0 names no member.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
    [DataContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    internal enum Result
    {
        [EnumMember]
        Success = 1,
        [EnumMember]
        NotLoggedIn,
        [EnumMember]
        UnmountedDrive,
        [EnumMember]
        DriveOffline,
        [EnumMember]
        DriveNotFound,
        [EnumMember]
        ItemNotFound,
        [EnumMember]
        Unknown,
        [EnumMember]
        NotSupported
    }

}
