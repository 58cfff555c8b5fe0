using System;
using System.Xml.Serialization;

namespace Melvitia.Server.Core.Configuration.Serialization
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.autodesk.com/dls/pdm/MelvitiaConfig/2016-07-14")]
    public class DataSourceInstanceAdminSetting
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
