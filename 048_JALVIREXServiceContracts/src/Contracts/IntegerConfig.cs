using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Integer setting of a provider with its range.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class IntegerConfig : ModelBase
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
