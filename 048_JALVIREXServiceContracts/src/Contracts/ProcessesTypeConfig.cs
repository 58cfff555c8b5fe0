using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Process setting of a provider.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ProcessesTypeConfig : ModelBase
    {
        [DataMember]
        public ProcessesType[] Options { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public AddIns.Contracts.ProcessesType Default { get; set; }

        [DataMember]
        public AddIns.Contracts.ProcessesType Value { get; set; }
    }
}
