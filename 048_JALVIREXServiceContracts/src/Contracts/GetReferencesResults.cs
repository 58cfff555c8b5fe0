using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>References of a file and (going deep) of the files it references, with the operation status.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class GetReferencesResults : ModelBase
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public CancellationStatus Status { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public FileReferencesMap[] GetFileReferencesMap { get; set; }

        [DataMember]
        public string[] FailuresMap { get; set; }

        [DataMember]
        public long ElapsedExecutionTime { get; set; }
    }
}
