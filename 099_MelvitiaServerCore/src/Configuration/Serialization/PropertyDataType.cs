using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Melvitia.Server.Core.Configuration.Serialization
{
    [Serializable]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [XmlTypeAttribute(Namespace = "http://schemas.autodesk.com/dls/pdm/MelvitiaConfig/2016-07-14")]
    public enum PropertyDataType
    {
        String,
        Boolean,
        DateTime,
        Long,
        Decimal,
        ImageInfo
    }
}
