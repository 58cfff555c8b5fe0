/*
 * Serializable fault payload with free-text details plus an expected error source and code, in the
 * same data-contract namespace as ProviderFault.
 */
using System.Runtime.Serialization;


namespace Melvitia.Server.Core.Service
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Melvitia.Server.Core.Service")]
    public class MelvitiaFault
    {
        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public string ExpectedErrorSource { get; set; }

        [DataMember]
        public string ExpectedErrorCode { get; set; }
    }
}
