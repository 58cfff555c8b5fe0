using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfigurationUnknownPropertySet
    {
        [XmlArray("DataTypes")]
        [XmlArrayItem("DataType")]
        public FilePropertyCfgDataType[] DataTypes { get; set; }

        public FilePropertyCfgPropertyConfigurationUnknownPropertySetDefaultFilePropDefAttributes DefaultFilePropDefAttributes { get; set; }

        [XmlAttribute]
        public bool supported { get; set; }
    }
}
