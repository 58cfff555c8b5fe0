/*
 * Wire enum naming an image encoding: Metafile (0), Png (1) or Jpg (2), so an unset field reads as
 * Metafile.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal enum ImageFormat
    {
        [EnumMember]
        Metafile = 0,

        [EnumMember]
        Png = 1,

        [EnumMember]
        Jpg = 2
    }
}
