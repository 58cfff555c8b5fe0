/*
 * Describes an image by a tag, its raw bytes, a format and an optional description. Because
 * IsReference is set, the serializer keeps object identity, so one instance referenced several
 * times in a graph is written once.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(IsReference = true, Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ImageInfo
    {
        /// <summary>
        /// This form leaves Description null.
        /// </summary>
        public ImageInfo(string tag, byte[] data, ImageFormat format)
        {
            this.Tag = tag;
            this.Data = data;
            this.Format = format;
        }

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
