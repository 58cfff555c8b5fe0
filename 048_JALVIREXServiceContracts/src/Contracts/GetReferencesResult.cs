using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>References of one file, as all providers that took it returned them.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class GetReferencesResult : ModelBase
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public bool ProviderFailureOccurred { get; set; }

        [DataMember]
        public FileReference[] FileReferences { get; set; }

        [DataMember]
        public ComposedFileReference[] ComposedFileReferences { get; set; }

        [DataMember]
        public GetReferencesServiceResult[] FileReferenceProviderResults { get; set; }

        [DataMember]
        public ProviderPropertyResult[] ResultPropertiesArray { get; set; }

        [DataMember]
        public long ElapsedExecutionTime { get; set; }

        [DataMember]
        public long ElapsedProviderServiceExecutionTime { get; set; }
    }
}
