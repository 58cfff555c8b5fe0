namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    ////
    //// Note about using null fields in DataContracts:
    ////
    //// We would like to leave certain fields as null to indicate their absence. However not too many of the associated
    //// command line tools are kind enough to check for something being null. In addition we have not found a way to
    //// disable serialization of null values. As such, assume that any of these null fields will throw exceptions when
    //// encountered.
    ////

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class CommonFault
    {
        /// <summary>
        /// Gets or sets the fault's details.
        /// </summary>
        [DataMember]
        public string Details { get; set; }

        /// <summary>
        /// Gets or sets a link to a Knowledge Base article with advice on handling the fault.
        /// </summary>
        [DataMember]
        public string HelpLink { get; set; }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class ProviderFault : CommonFault
    {
        public ProviderFault()
        {
        }

        /// <summary>
        /// The help link is not part of the core fault, so the caller supplies it separately.
        /// </summary>
        public ProviderFault(Core.Service.ProviderFault source, string helpLink)
        {
            if (source == null)
            {
                // Fails at once on a null source, because every field is read from it.
                throw new System.ArgumentNullException("source");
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

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class MelvitiaFault : CommonFault
    {
        public MelvitiaFault()
        {
        }

        /// <summary>
        /// HelpLink is not set here and stays null unless the caller assigns it.
        /// </summary>
        public MelvitiaFault(Core.Service.MelvitiaFault source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }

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
