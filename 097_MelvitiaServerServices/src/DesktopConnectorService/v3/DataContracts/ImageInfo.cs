/*
 * Holds an image's tag, raw bytes and format, with an optional description, as a v3 contract;
 * IsReference makes the serializer write a shared instance once and refer back to it.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// Represents the raw bytes of an image, including format and optional user-specified description string.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3", IsReference = true)]
internal class ImageInfo
{
    /// <summary>
    /// This overload leaves Description null; the other sets the same three fields plus the
    /// description.
    /// </summary>
    public ImageInfo(string tag, byte[] data, ImageFormat format)
    {
        Tag = tag;
        Data = data;
        Format = format;
    }

    public ImageInfo(string tag, byte[] data, ImageFormat format, string description)
    {
        Tag = tag;
        Data = data;
        Format = format;
        Description = description;
    }

    [DataMember]
    public string Tag { get; private set; }
    [DataMember]
    public byte[] Data { get; private set; }
    [DataMember]
    public ImageFormat Format { get; private set; }
    [DataMember]
    public string Description { get; private set; }
}

}
