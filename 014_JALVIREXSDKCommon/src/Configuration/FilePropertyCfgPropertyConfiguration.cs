using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfiguration
    {
        [XmlArray("KnownPropertySets")]
        [XmlArrayItem("PropertySet")]
        public FilePropertyCfgPropertyConfigurationPropertySet[] KnownPropertySets { get; set; }

        public FilePropertyCfgPropertyConfigurationUnknownPropertySet UnknownPropertySet { get; set; }

        public FilePropertyCfgPropertyConfigurationCustomProperties CustomProperties { get; set; }
    }
}
