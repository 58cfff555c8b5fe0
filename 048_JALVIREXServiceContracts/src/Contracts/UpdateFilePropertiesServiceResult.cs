using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>What one provider returned when writing properties.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class UpdateFilePropertiesServiceResult : ModelBase
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public UpdatedFileProperty[] UpdatedFileProperties { get; set; }

        [DataMember]
        public bool UpdatedFilePropertyFailureOccurred { get; set; }

        [DataMember]
        public ProviderPropertyResult[] ResultProperties { get; set; }

        [DataMember]
        public long ElapsedTime { get; set; }
    }
}
