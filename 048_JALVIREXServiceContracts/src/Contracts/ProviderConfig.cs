using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Configuration of one provider as the service reports it.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ProviderConfig : ModelBase
    {
        [DataMember]
        public byte[] UniqueId { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public byte[] Icon { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public byte[] BrandLogo { get; set; }

        [DataMember]
        public string ReleaseInfo { get; set; }

        [DataMember]
        public string Copyright { get; set; }

        [DataMember]
        public string LicenseInfoSource { get; set; }

        [DataMember]
        public string Credits { get; set; }

        [DataMember]
        public EnabledStatusConfig Enabled { get; set; }

        [DataMember]
        public IntegerConfig Instances { get; set; }

        [DataMember]
        public ProcessesTypeConfig Processes { get; set; }

        [DataMember]
        public BoolConfig LoadOnDemand { get; set; }

        [DataMember]
        public BoolConfig ShowAboutInfo { get; set; }

        [DataMember]
        public IntegerConfig UnloadAfterMinutesOfInactivity { get; set; }

        [DataMember]
        public FileReferencesConfig FileReferences { get; set; }

        [DataMember]
        public FilePropertiesConfig FileProperties { get; set; }

        [DataMember]
        public ProviderPropertyConfig[] Properties { get; set; }
    }
}
