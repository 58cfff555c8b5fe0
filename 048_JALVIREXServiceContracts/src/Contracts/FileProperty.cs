using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>A property read from a file.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    [KnownType(typeof(byte[]))]
    [KnownType(typeof(System.DateTime))]
    public class FileProperty : ModelBase
    {
        [DataMember]
        public string PropId { get; set; }

        [DataMember]
        public string PropSetId { get; set; }

        [DataMember]
        public AddIns.Contracts.DataTypeEnum PropertyDataType { get; set; }

        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public AddIns.Contracts.ReadWriteEnum ReadWrite { get; set; }

        [DataMember]
        public bool CanRemove { get; set; }

        [DataMember]
        public bool CanCreateNew { get; set; }

        [DataMember]
        public ClassificationEnum Classification { get; set; }

        [DataMember]
        public string GlobalKey { get; set; }

        [DataMember]
        public string ProviderId { get; set; }

        [DataMember]
        public bool IsDefined { get; set; }

        [DataMember]
        public string Exception { get; set; }
    }
}
