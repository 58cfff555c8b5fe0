/*
 * Serializable image with a tag, raw bytes, a format and an optional description. IsReference
 * makes the serializer write an instance once when it appears several times in an object graph,
 * and refer back to that copy elsewhere.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    [DataContract(Namespace = Constants.Namespace, IsReference = true)]
    public class ImageInfo
    {
        /// <summary>
        /// Leaves Description null.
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
