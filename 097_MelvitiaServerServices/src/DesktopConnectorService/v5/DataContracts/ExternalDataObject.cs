/*
 * Pairs a file name with string data and copies both, unchanged, into the internal external data
 * object through ToTip.
 */
using System.Runtime.Serialization;
using TipExternalDataObject = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExternalDataObject;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
	[DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
	internal class ExternalDataObject
	{
		/// <summary>
		/// No null checks: whatever the public setters stored is passed on as is.
		/// </summary>
		public TipExternalDataObject ToTip()
		{
			return new TipExternalDataObject()
			{
				FileName = FileName,
				Data = Data
			};
		}

		[DataMember]
		public string FileName { get; set; }

		[DataMember]
		public string Data { get; set; }
	}
}
