using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>One entry of the references map: a file and the references found in it.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FileReferencesMap : ModelBase
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public GetReferencesResult ReferenceResult { get; set; }
    }
}
