/*
 * Three-state wire enum: Hidden (0), Disabled (1) or Enabled (2), so an unset value reads as
 * Hidden.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    public enum FeatureAvailability
    {
        [EnumMember]
        Hidden = 0,

        [EnumMember]
        Disabled = 1,

        [EnumMember]
        Enabled = 2
    }
}
