/*
 * Serializable per-item outcome codes, into which TranslationResult converts its source status;
 * numbering starts at 1, so zero, the default, names no member.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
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
