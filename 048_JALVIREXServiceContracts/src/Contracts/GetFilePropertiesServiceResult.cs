using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>What one provider returned for a file's properties.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class GetFilePropertiesServiceResult : ModelBase
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public FileProperty[] FileProperties { get; set; }

        [DataMember]
        public ProviderPropertyResult[] ResultProperties { get; set; }

        [DataMember]
        public long ElapsedTime { get; set; }
    }
}
