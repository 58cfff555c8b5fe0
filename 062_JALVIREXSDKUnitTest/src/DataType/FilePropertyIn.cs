/*
 * Carries the input side of one file property as plain XML-mapped fields: the PropId and PropSetId
 * pair, the Value, and the PropertyDataType of that value.
 */
using System;
using System.Xml.Serialization;
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;

namespace JALVIREX.SDK.UnitTest.DataType
{
    [Serializable]
    [XmlType(TypeName = "FilePropertyIn")]
    public struct FilePropertyIn
    {
        [XmlElement("PropId")]
        public string PropId;

        [XmlElement("PropSetId")]
        public string PropSetId;

        [XmlElement("Value")]
        public object Value;

        [XmlElement("PropertyDataType")]
        public DataTypeEnum PropertyDataType;

        /// <summary>
        /// As in FileProperty, propertyDataType comes before value in the parameters, though Value
        /// is declared first.
        /// </summary>
        public FilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType,
            object value)
        {
            PropId = propId;
            PropSetId = propSetId;
            Value = value;
            PropertyDataType = propertyDataType;
        }
    }
}
