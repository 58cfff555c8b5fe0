using System;
using System.Xml.Serialization;

namespace Melvitia.Server.Core.Configuration.Serialization
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.autodesk.com/dls/pdm/MelvitiaConfig/2016-07-14")]
    public class DataSourceInstanceAdminProperty
    {
        [XmlAttribute]
        public string SystemName { get; set; }

        [XmlAttribute]
        public string FormatString { get; set; }

        [XmlAttribute]
        public PropertyDataType ValueDataType { get; set; }

        [XmlIgnore]
        public bool ValueDataTypeSpecified { get; set; }

        [XmlAttribute]
        public PropertyDataType DisplayDataType { get; set; }

        [XmlIgnore]
        public bool DisplayDataTypeSpecified { get; set; }

        [XmlAttribute]
        public bool IsVisible { get; set; }

        [XmlIgnore]
        public bool IsVisibleSpecified { get; set; }

        [XmlArrayItem("PropertyId")]
        public string[] DerivedPropertyIds { get; set; }
    }
}
