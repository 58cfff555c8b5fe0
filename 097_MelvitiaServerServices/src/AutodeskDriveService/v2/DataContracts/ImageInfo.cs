/*
 * Holds an image payload with a tag, a format and an optional description for the v2 contract. It
 * is set only through its two constructors.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference makes the data contract serializer preserve object identity, so an ImageInfo
    /// shared by several values is written once and then referenced.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2", IsReference = true)]
    class ImageInfo
    {
        /// <summary>
        /// With this constructor Description stays null; the other constructor sets all four
        /// members.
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
