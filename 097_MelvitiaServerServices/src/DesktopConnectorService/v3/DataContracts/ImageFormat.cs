/*
 * Image encodings in the v3 contract, numbered 0 to 2, so Metafile is the default value.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
    [DataContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    internal enum ImageFormat
    {
        [EnumMember]
        Metafile,
        [EnumMember]
        Png,
        [EnumMember]
        Jpg
    }

}
