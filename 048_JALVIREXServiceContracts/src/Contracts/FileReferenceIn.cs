using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>A reference a client asks a provider to point at a new path.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FileReferenceIn : ModelBase
    {
        [DataMember]
        public string RefId { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public System.Guid? OperationProviderId { get; set; }
    }
}
