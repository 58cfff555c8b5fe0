/*
 * Serializable type tag for String, DateTime, Long, Decimal, Boolean or Image, with None as 0,
 * which is the default of an unset field.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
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
