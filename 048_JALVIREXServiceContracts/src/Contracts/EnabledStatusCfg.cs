using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Enabled setting (older form) with its options, default and value.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class EnabledStatusCfg : ModelBase
    {
        [DataMember]
        public EnabledStatus[] Options { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public AddIns.Contracts.EnabledStatus Default { get; set; }

        [DataMember]
        public AddIns.Contracts.EnabledStatus Value { get; set; }
    }
}
