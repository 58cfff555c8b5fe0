using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>The outcome of writing one property.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class UpdatedFileProperty : ModelBase
    {
        [DataMember]
        public FileProperty FileProperty { get; set; }

        [DataMember]
        public OperationStatus Status { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Exception { get; set; }
    }
}
