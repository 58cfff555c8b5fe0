/*
 * Serializable command status codes numbered from zero, so a default-initialized CommandStatus
 * reads as Success.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
    internal enum CommandStatus
    {
        [EnumMember]
        Success = 0,

        [EnumMember]
        Failure = 1,

        [EnumMember]
        Async = 2  
    }
}
