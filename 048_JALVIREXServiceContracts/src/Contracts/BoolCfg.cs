using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Yes/no setting (older form).</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class BoolCfg : ModelBase
    {
        [DataMember]
        public bool[] Options { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public bool Default { get; set; }

        [DataMember]
        public bool Value { get; set; }
    }
}
