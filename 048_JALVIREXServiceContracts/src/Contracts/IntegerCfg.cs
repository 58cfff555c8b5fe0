using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Integer setting (older form) with its range.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class IntegerCfg : ModelBase
    {
        [DataMember]
        public int Minimum { get; set; }

        [DataMember]
        public int Maximum { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public int Default { get; set; }

        [DataMember]
        public int Value { get; set; }
    }
}
