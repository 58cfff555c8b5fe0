/*
 * Defines the fault details returned to clients. CommonFault holds the details and a help link.
 * ProviderFault adds the provider name, a reason, two authentication flags and an expected error
 * source and code, while MelvitiaFault adds only the expected error code and source. Each subclass
 * has an empty constructor and a constructor that copies from the matching core fault, named
 * through the two using aliases.
 */
using System;
using System.Runtime.Serialization;

using MelvitiaFaultFromProvider = Melvitia.Server.Core.Service.MelvitiaFault;
using ProviderFaultFromProvider = Melvitia.Server.Core.Service.ProviderFault;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public class CommonFault
    {
        /// <summary>
        /// Filled by each copying constructor from its source's Details.
        /// </summary>
        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public string HelpLink { get; set; }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public class ProviderFault : CommonFault
    {
        public ProviderFault()
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source. The help link comes from the caller, not
        /// from the source.
        /// </summary>
        public ProviderFault(ProviderFaultFromProvider source,
                      string helpLink)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            this.Provider = source.Provider;
            this.Details = source.Details;
            this.Reason = source.Reason;
            this.IsAuthenticationFault = source.IsAuthenticationFault;
            this.UserCancelledAuthentication = source.UserCancelledAuthentication;
            this.ExpectedErrorSource = source.ExpectedErrorSource;
            this.ExpectedErrorCode = source.ExpectedErrorCode;
            this.HelpLink = helpLink;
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

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public class MelvitiaFault : CommonFault
    {
        public MelvitiaFault()
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source. HelpLink is not copied, so it stays null
        /// for faults built this way.
        /// </summary>
        public MelvitiaFault(MelvitiaFaultFromProvider source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            this.Details = source.Details;
            this.ExpectedErrorCode = source.ExpectedErrorCode;
            this.ExpectedErrorSource = source.ExpectedErrorSource;
        }

        [DataMember]
        public string ExpectedErrorCode { get; set; }

        [DataMember]
        public string ExpectedErrorSource { get; set; }
    }
}
