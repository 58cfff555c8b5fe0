using System.Runtime.Serialization;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
	/// <summary>
	/// Result of a translation attempt.
	/// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public class TranslationResult
	{
		/// <summary>
		/// Item Id
		/// </summary>
		[DataMember]
		public ItemId ItemId { get; internal set; }

		/// <summary>
		/// After successful translation file path of the translated item. Otherwise it might contain intermediate file only.
		/// </summary>
		[DataMember]
		public string LocalPath { get; internal set; }

		/// <summary>
		/// Result of the translation attempt.
		/// </summary>
		[DataMember]
		public Result ItemResult { get; internal set; }
	}
}
