/*
 * Serializable image encodings; Metafile is zero, so a default-initialized ImageFormat selects
 * Metafile.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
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
