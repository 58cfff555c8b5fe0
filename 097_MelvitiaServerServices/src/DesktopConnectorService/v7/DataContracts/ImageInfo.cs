namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    /// <summary>
    /// Defines an image with formatting information and a tag used to identify the image in the plugin.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7", IsReference = true)]
    internal class ImageInfo
    {
        /// <summary>
        /// Defines an image with formatting information and a tag used to identify the image in the plugin.
        /// </summary>
        public ImageInfo(string tag, byte[] data, ImageFormat format)
        {
            // This overload leaves the description null.
            this.Tag = tag;
            this.Data = data;
            this.Format = format;
        }

        /// <summary>
        /// Defines an image with formatting information and a tag used to identify the image in the plugin.
        /// </summary>
        public ImageInfo(string tag, byte[] data, ImageFormat format, string description)
        {
            this.Tag = tag;
            this.Data = data;
            this.Format = format;
            this.Description = description;
        }

        /// <summary>
        /// A unique string used to identify the image.
        /// </summary>
        [DataMember]
        public string Tag { get; private set; }

        /// <summary>
        /// The actual image contents in the specified format.
        /// </summary>
        [DataMember]
        public byte[] Data { get; private set; }

        /// <summary>
        /// The format of the image.
        /// </summary>
        [DataMember]
        public ImageFormat Format { get; private set; }

        /// <summary>
        /// Description of the image.
        /// </summary>
        [DataMember]
        public string Description { get; private set; }
    }
}
