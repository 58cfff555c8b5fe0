using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfigurationUnknownPropertySetDefaultFilePropDefAttributes
    {
        [XmlAttribute]
        public string rw { get; set; }

        [XmlAttribute]
        public bool canCreateNew { get; set; }

        [XmlAttribute]
        public string classification { get; set; }

        [XmlAttribute]
        public string displayNameSuffix { get; set; }
    }
}
