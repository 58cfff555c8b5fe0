using System;
using System.Xml.Serialization;

namespace Melvitia.Server.Core.Configuration.Serialization
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.autodesk.com/dls/pdm/MelvitiaConfig/2016-07-14")]
    public class DataSourceInstanceAdminProperty1
    {
        [XmlAttribute]
        public string SystemName { get; set; }
    }
}
