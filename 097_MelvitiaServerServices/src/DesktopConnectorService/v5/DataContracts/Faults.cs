/*
 * Defines the fault contracts the service returns: a common base with Details and HelpLink, a
 * provider fault that copies the internal provider fault's fields, and a general fault that copies
 * only its details. Both converting constructors reject a null source with ArgumentNullException.
 */
using System;
using System.Runtime.Serialization;
using TipMelvitiaFault = Melvitia.Server.Core.Service.MelvitiaFault;
using TipProviderFault = Melvitia.Server.Core.Service.ProviderFault;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
	[DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
	public class CommonFault
	{
		[DataMember]
		public string Details { get; set; }

		[DataMember]
		public string HelpLink { get; set; }
	}

	[DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
	public class ProviderFault: CommonFault
	{
		public ProviderFault()
		{
		}

		/// <summary>
		/// HelpLink comes from the caller's argument rather than the source; the other seven
		/// members are copied from the source.
		/// </summary>
		public ProviderFault(TipProviderFault source, string helpLink)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			Provider = source.Provider;
			Details = source.Details;
			Reason = source.Reason;
			IsAuthenticationFault = source.IsAuthenticationFault;
			UserCancelledAuthentication = source.UserCancelledAuthentication;
			ExpectedErrorSource = source.ExpectedErrorSource;
			ExpectedErrorCode = source.ExpectedErrorCode;
			HelpLink = helpLink;
		}

		[DataMember]
		public string Provider { get; set; }

		[DataMember]
		public string Reason { get; set; }

		[DataMember]
		public bool IsAuthenticationFault { get; set; }

		[DataMember]
		public bool UserCancelledAuthentication { get; set; }

		[DataMember]
		public string ExpectedErrorSource { get; set; }

		[DataMember]
		public string ExpectedErrorCode { get; set; }
	}

	[DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
	public class MelvitiaFault: CommonFault
	{
		public MelvitiaFault()
		{
		}

		/// <summary>
		/// Copies Details only, so HelpLink stays null unless set afterwards through its public
		/// setter.
		/// </summary>
		public MelvitiaFault(TipMelvitiaFault source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			Details = source.Details;
		}
	}
}
