using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Reference settings of a provider.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FileReferencesConfig : ModelBase
    {
        [DataMember]
        public EnabledStatusConfig Enabled { get; set; }

        [DataMember]
        public BoolConfig CacheEnabled { get; set; }

        [DataMember]
        public StringsConfig SupportedExtensions { get; set; }

        [DataMember]
        public StringsConfig UnsupportedExtensions { get; set; }

        [DataMember]
        public StringsConfig FilteredExtensions { get; set; }

        [DataMember]
        public IntegerConfig Priority { get; set; }

        [DataMember]
        public BoolConfig ThreadSafe { get; set; }

        [DataMember]
        public ProviderPropertyConfig[] Properties { get; set; }
    }
}
