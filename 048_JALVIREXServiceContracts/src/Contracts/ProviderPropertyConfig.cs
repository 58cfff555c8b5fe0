using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>A property a provider takes, with its current value.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ProviderPropertyConfig : ModelBase
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public byte[] Id { get; set; }

        [DataMember]
        public AddIns.Contracts.PropertyDataType DataType { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public bool IsPublic { get; set; }

        [DataMember]
        public bool ResultIsGlobal { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string ResultPropertyName { get; set; }

        [DataMember]
        public AddIns.Contracts.PropertyDataType ResultDataType { get; set; }
    }
}
