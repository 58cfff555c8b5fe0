using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// A supported data type of a property set, by name (e.g. "String").
    /// </summary>
    public class FilePropertyCfgDataType
    {
        [XmlAttribute]
        public string name { get; set; }
    }
}
