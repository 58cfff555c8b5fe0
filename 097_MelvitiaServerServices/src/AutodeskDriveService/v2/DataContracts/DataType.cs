/*
 * Serializable tags naming the kind of value a property holds; None is zero, so a
 * default-initialized tag names no type.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
    internal enum DataType
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        String = 1,

        [EnumMember]
        DateTime = 2,

        [EnumMember]
        Long = 3,

        [EnumMember]
        Decimal = 4,

        [EnumMember]
        Boolean = 5,

        [EnumMember]
        Image = 6
    }
}
