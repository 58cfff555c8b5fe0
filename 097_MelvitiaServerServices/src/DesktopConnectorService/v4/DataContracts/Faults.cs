/*
 * Defines the fault details the v4 service can return: a base with Details and HelpLink, a
 * provider fault, and a general fault. The provider fault adds provider, reason, authentication
 * and expected-error fields. Each derived fault can be built empty or copied from the matching
 * Core.Service fault, and both copy constructors reject a null source with ArgumentNullException.
 */
using System;
using System.Runtime.Serialization;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Service;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public class CommonFault
    {
        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public string HelpLink { get; set; }
    }

    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public class ProviderFault : CommonFault
    {
        /// <summary>
        /// Leaves every string null and every flag false.
        /// </summary>
        public ProviderFault()
        {

        }

        /// <summary>
        /// HelpLink comes from the caller rather than from source, so it stays null if the caller
        /// passes null.
        /// </summary>
        public ProviderFault(Core.Service.ProviderFault source, string helpLink)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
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

    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public class MelvitiaFault : CommonFault
    {
        public MelvitiaFault()
        {

        }

        /// <summary>
        /// Copies only Details and leaves HelpLink null.
        /// </summary>
        public MelvitiaFault(Core.Service.MelvitiaFault source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            this.Details = source.Details;
        }
    }
}
