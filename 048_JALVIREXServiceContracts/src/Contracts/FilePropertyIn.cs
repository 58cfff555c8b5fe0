using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>A property value a client asks a provider to write.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    [KnownType(typeof(byte[]))]
    [KnownType(typeof(System.DateTime))]
    public class FilePropertyIn : ModelBase
    {
        [DataMember]
        public string PropId { get; set; }

        [DataMember]
        public string PropSetId { get; set; }

        [DataMember]
        public AddIns.Contracts.DataTypeEnum PropertyDataType { get; set; }

        [DataMember]
        public object Value { get; set; }
    }
}
