using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfigurationPropertySetFilePropDef
    {
        [XmlAttribute]
        public string id { get; set; }

        [XmlAttribute]
        public string dataType { get; set; }

        [XmlAttribute]
        public string rw { get; set; }

        [XmlAttribute]
        public string classification { get; set; }

        [XmlAttribute]
        public string displayName { get; set; }

        [XmlAttribute]
        public bool canCreateNew { get; set; }

        [XmlIgnore]
        public bool canCreateNewSpecified { get; set; }

        [XmlAttribute]
        public bool canRemove { get; set; }

        [XmlIgnore]
        public bool canRemoveSpecified { get; set; }

        [XmlAttribute]
        public string globalKey { get; set; }
    }
}
