using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>The outcome of writing properties of a file, over all providers that took it.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class UpdateFilePropertiesResult : ModelBase
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public bool ProviderFailureOccurred { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public UpdateFilePropertiesServiceResult[] UpdateFilePropertyProvidersResults { get; set; }

        [DataMember]
        public ProviderPropertyResult[] ResultPropertiesArray { get; set; }

        [DataMember]
        public long ElapsedExecutionTime { get; set; }

        [DataMember]
        public long ElapsedProviderServiceExecutionTime { get; set; }
    }
}
