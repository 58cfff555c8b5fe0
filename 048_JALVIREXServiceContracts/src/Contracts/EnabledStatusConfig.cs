using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Enabled setting of a provider with its options, default and value.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class EnabledStatusConfig : ModelBase
    {
        [DataMember]
        public Status[] Options { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public AddIns.Contracts.EnabledStatus Default { get; set; }

        [DataMember]
        public AddIns.Contracts.EnabledStatus Value { get; set; }
    }
}
