using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfigurationPropertySetDefaultFilePropDefAttributes
    {
        [XmlAttribute]
        public string rw { get; set; }

        [XmlAttribute]
        public bool canCreateNew { get; set; }

        [XmlIgnore]
        public bool canCreateNewSpecified { get; set; }

        [XmlAttribute]
        public string classification { get; set; }

        [XmlAttribute]
        public string displayNameSuffix { get; set; }
    }
}
