using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>A property definition as the providers that took the file returned it.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FilePropertyDefinitionResult : ModelBase
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public FileProperty FilePropertyDefinition { get; set; }
    }
}
