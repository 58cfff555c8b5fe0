using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    public class FilePropertyCfgPropertyConfigurationCustomProperties
    {
        [XmlAttribute]
        public bool supported { get; set; }

        [XmlAttribute]
        public string propSetId { get; set; }

        /// <summary>
        /// Comma-separated data type names, e.g. "String,Int".
        /// </summary>
        [XmlAttribute]
        public string dataTypes { get; set; }
    }
}
