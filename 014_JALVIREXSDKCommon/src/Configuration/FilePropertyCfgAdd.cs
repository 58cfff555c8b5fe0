using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// One key/value setting of the file property configuration.
    /// </summary>
    public class FilePropertyCfgAdd
    {
        [XmlAttribute]
        public string key { get; set; }

        [XmlAttribute]
        public string value { get; set; }
    }
}
