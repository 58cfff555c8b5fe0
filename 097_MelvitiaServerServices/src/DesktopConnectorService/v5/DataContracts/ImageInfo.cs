/*
 * Holds a tagged image with its bytes, format and optional description; the three-argument
 * constructor leaves Description null.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
	/// <summary>
	/// IsReference makes the data contract serializer keep object identity, so one ImageInfo
	/// referenced from several places is written once and then referred to by id.
	/// </summary>
	[DataContract(Namespace = DesktopConnectorService.WebNamespaceUri, IsReference = true)]
	internal class ImageInfo
	{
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
