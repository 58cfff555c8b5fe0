/*
 * Bit flags for drop actions, taken and returned by CanDropFilesOnContainer and
 * DropFilesOnContainer; powers of two let Copy | Move, value 3, permit both.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    [Flags]
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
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
