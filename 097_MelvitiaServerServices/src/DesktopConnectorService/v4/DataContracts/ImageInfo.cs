/*
 * Holds an image's tag, raw bytes, format and optional description. IsReference makes the
 * serializer write a shared instance once and refer back to it wherever it occurs again in the
 * same graph.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4", IsReference = true)]
    class ImageInfo
    {
        /// <summary>
        /// Description stays null with this constructor.
        /// </summary>
        public ImageInfo(string tag, byte[] data, ImageFormat format)
        {
            this.Tag = tag;
            this.Data = data;
            this.Format = format;
        }

        /// <summary>
        /// Sets all four fields directly instead of chaining to the other constructor.
        /// </summary>
        public ImageInfo(string tag, byte[] data, ImageFormat format, string description)
        {
            this.Tag = tag;
            this.Data = data;
            this.Format = format;
            this.Description = description;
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
