namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes a fault that occurred in a data source during an operation.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    public class ProviderFault
    {
        /// <summary>
        /// Parameterless constructor so the type can be created empty; every member starts at its
        /// default value.
        /// </summary>
        public ProviderFault()
        {
        }

        /// <summary>
        /// Copies all five members. A null source throws, so a fault is never built from nothing.
        /// </summary>
        public ProviderFault(Melvitia.Server.Core.Service.ProviderFault source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            this.Provider = source.Provider;
            this.Details = source.Details;
            this.Reason = source.Reason;
            this.IsAuthenticationFault = source.IsAuthenticationFault;
            this.UserCancelledAuthentication = source.UserCancelledAuthentication;
        }

        /// <summary>
        /// Issuing data source or provider moniker for identification
        /// </summary>
        [DataMember]
        public string Provider { get; set; }

        /// <summary>
        /// Detailed string that descibes the exception condition.  This may or may not be
        /// user readable text.
        /// </summary>
        [DataMember]
        public string Details { get; set; }

        /// <summary>
        /// Short description of fault reason.  This is meant to be a short key string
        /// that can either be displayed to the user or used in translation.
        /// </summary>
        [DataMember]
        public string Reason { get; set; }

        /// <summary>
        /// This exception indicates that the data source could not access a remote resource
        /// because it needed authentication.
        /// </summary>
        [DataMember]
        public bool IsAuthenticationFault { get; set; }

        /// <summary>
        /// The user cancelled the response to an authenticaiton fault.
        /// </summary>
        [DataMember]
        public bool UserCancelledAuthentication { get; set; }
    }

    /// <summary>
    /// Describes a MelvitiaFault that occurred in a data source during an operation.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    public class MelvitiaFault
    {
        /// <summary>
        /// Parameterless constructor so the type can be created empty; Details starts null.
        /// </summary>
        public MelvitiaFault()
        {
        }

        /// <summary>
        /// Only Details is carried over; any other state on the internal fault is dropped.
        /// </summary>
        public MelvitiaFault(Melvitia.Server.Core.Service.MelvitiaFault source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            this.Details = source.Details;
        }

        /// <summary>
        /// Detailed string that descibes the exception condition.  This may or may not be
        /// user readable text.
        /// </summary>
        [DataMember]
        public string Details { get; set; }
    }
}
