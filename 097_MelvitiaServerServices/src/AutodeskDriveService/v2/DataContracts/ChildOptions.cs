/*
 * Serializable option for GetChildren; values start at 1, so an unset zero matches no named
 * member.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
    internal enum ChildOptions
    {
        [EnumMember]
        ContainersOnly = 1,

        [EnumMember]
        All = 2
    }
}
