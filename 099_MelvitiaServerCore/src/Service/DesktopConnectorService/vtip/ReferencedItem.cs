using System.Runtime.Serialization;
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
	/// <summary>
	/// Result of a GetReferences command
	/// </summary>
	[DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
	public class ReferencedItem
	{
		/// <summary>
		/// Creates a new result object
		/// </summary>
		/// <param name="result">Whether the file was successfully translated</param>
		/// <param name="item">The translated item</param>
		/// <param name="referenceId">The cloud path of the mount point in the dwf</param>
		/// <param name="needsFixing">Whether the file as referenced is missing or damaged. Whether the reference needs fixing e.g. A reference was renamed or locked so it was uploaded under a different name.</param>
		public ReferencedItem(Result result, Item item, string referenceId, bool needsFixing)
		{
			// The result and reference id must be non-null; item may be null when no unambiguous
			// cloud item was found.
			Check.IsNotNull(result, "result");
			Check.IsNotNull(referenceId, "referenceId");

			// Setters are internal, so these values are fixed once the contract leaves this
			// assembly apart from deserialization.
			ItemResult = result;
			Item = item;
			ReferenceId = referenceId;
			NeedsFixing = needsFixing;
		}
        
        /// <summary>
		/// The Result of the reference indicates failures encountered while translating it. In most cases consumers are can ignore failures, to make the get references command reliable.
		/// If errors or warnings were encountered the <see cref="NeedsFixing"/> indicates if an additional upload is required.
		/// </summary>
		[DataMember]
		public Result ItemResult { get; internal set; }
		
        /// <summary>
		/// The translated item. It is possible that we could not find a corresponding (unambiguous) item in the cloud.
		/// </summary>
		[DataMember]
		public Item Item { get; internal set; }
		
		/// <summary>
		/// The reference path as referenced from the Autodesk Fusion 360 (e.g. as opened - not cloud visible).
		/// </summary>
		[DataMember]
		public string ReferenceId { get; internal set; }
		
		/// <summary>
		/// Returns whether the file as referenced has an issue and the references should be fixed. If errors or warnings were encountered the <see cref="ItemResult"/> contains additional information.
		/// </summary>
		[DataMember]
		public bool NeedsFixing { get; internal set; }
	}
}
