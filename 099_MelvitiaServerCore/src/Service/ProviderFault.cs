/*
 * Serializable fault payload for a provider failure: the provider name, details and reason,
 * whether authentication failed or the user cancelled it, and an expected error source and code
 * shaped like MelvitiaFault's.
 */
using System.Runtime.Serialization;


namespace Melvitia.Server.Core.Service
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service")]
    public class ProviderFault
    {
        [DataMember]
        public string Provider { get; set; }

        [DataMember]
        public string Details { get; set; }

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
}
