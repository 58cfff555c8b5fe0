using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfigurationPropertySet
    {
        [XmlArray("DataTypes")]
        [XmlArrayItem("DataType")]
        public FilePropertyCfgDataType[] DataTypes { get; set; }

        public FilePropertyCfgPropertyConfigurationPropertySetDefaultFilePropDefAttributes DefaultFilePropDefAttributes { get; set; }

        [XmlArray("FilePropDefs")]
        [XmlArrayItem("FilePropDef")]
        public FilePropertyCfgPropertyConfigurationPropertySetFilePropDef[] FilePropDefs { get; set; }

        [XmlAttribute]
        public string id { get; set; }
    }
}
