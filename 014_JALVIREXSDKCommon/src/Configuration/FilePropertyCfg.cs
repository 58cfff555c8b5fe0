using System.Xml.Serialization;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Root of the file property configuration XML, bound by XmlSerializer.
    /// </summary>
    [XmlRoot("FilePropertyCfg")]
    public class FilePropertyCfg
    {
        [XmlElement("PropertyConfiguration")]
        public FilePropertyCfgPropertyConfiguration PropertyConfiguration { get; set; }

        [XmlArray("Settings")]
        [XmlArrayItem("add")]
        public FilePropertyCfgAdd[] Settings { get; set; }
    }
}
