using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>File property settings of a provider.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FilePropertiesConfig : ModelBase
    {
        [DataMember]
        public EnabledStatusConfig Enabled { get; set; }

        [DataMember]
        public BoolConfig CacheEnabled { get; set; }

        [DataMember]
        public BoolConfig ThreadSafe { get; set; }

        [DataMember]
        public StringsConfig SupportedExtensions { get; set; }

        [DataMember]
        public StringsConfig UnsupportedExtensions { get; set; }

        [DataMember]
        public FilePropertiesCustomConfig CustomConfig { get; set; }

        [DataMember]
        public IntegerConfig Priority { get; set; }

        [DataMember]
        public ProviderPropertyConfig[] Properties { get; set; }
    }
}
