/*
 * Names the data type of a property value in the v3 contract. None is 0 and so the default, and
 * String through Image follow as 1 to 6.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{

    [DataContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    internal enum DataType
    {
        [EnumMember]
        None,
        [EnumMember]
        String,
        [EnumMember]
        DateTime,
        [EnumMember]
        Long,
        [EnumMember]
        Decimal,
        [EnumMember]
        Boolean,
        [EnumMember]
        Image
    }

}
