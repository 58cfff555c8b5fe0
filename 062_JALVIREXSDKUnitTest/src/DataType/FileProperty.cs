/*
 * Holds one file property as a value type whose public fields map one-to-one to XML elements. It
 * is filled either by the field-by-field constructor or by copying every member of an
 * IFileProperty, which turns a live property into a record XmlSerializer can write. Because it is
 * a struct, assigning it copies all fourteen fields, but Value and Tag still point at the same
 * objects as before.
 */
using System;
using System.Xml.Serialization;
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.Service.Contracts;
using ClassificationEnum = JALVIREX.AddIns.Contracts.ClassificationEnum;

namespace JALVIREX.SDK.UnitTest.DataType
{
    [Serializable]
    [XmlType(TypeName = "FileProperty")]
    public struct FileProperty
    {
        [XmlElement("PropId")]
        public string PropId;

        [XmlElement("PropSetId")]
        public string PropSetId;

        [XmlElement("Value")]
        public object Value;

        [XmlElement("Name")]
        public string Name;

        [XmlElement("DisplayName")]
        public string DisplayName;

        [XmlElement("PropertyDataType")]
        public DataTypeEnum PropertyDataType;

        [XmlElement("ReadWrite")]
        public ReadWriteEnum ReadWrite;

        [XmlElement("CanRemove")]
        public bool CanRemove;

        [XmlElement("CanCreateNew")]
        public bool CanCreateNew;

        /// <summary>
        /// ClassificationEnum here is the AddIns.Contracts type, fixed by the using alias at the
        /// top even though Service.Contracts is also imported.
        /// </summary>
        [XmlElement("Classification")]
        public ClassificationEnum Classification;

        [XmlElement("GlobalKey")]
        public string GlobalKey;

        [XmlElement("Tag")]
        public object Tag;

        [XmlElement("ProviderId")]
        public string ProviderId;

        [XmlElement("IsDefined")]
        public bool IsDefined;

        /// <summary>
        /// Parameter order differs from field order: propertyDataType comes third, before value.
        /// Positional calls must follow this parameter list, not the field declarations.
        /// </summary>
        public FileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value,
            string name, string displayName, ReadWriteEnum readWrite, bool canRemove,
            bool canCreateNew, ClassificationEnum classification, string globalKey, object tag,
            string providerId, bool isDefined)
        {
            PropId = propId;
            PropSetId = propSetId;
            Value = value;
            Name = name;
            DisplayName = displayName;
            PropertyDataType = propertyDataType;
            ReadWrite = readWrite;
            CanRemove = canRemove;
            CanCreateNew = canCreateNew;
            Classification = classification;
            GlobalKey = globalKey;
            Tag = tag;
            ProviderId = providerId;
            IsDefined = isDefined;
        }

        /// <summary>
        /// Reads all fourteen members of prop, one field each. A null prop throws
        /// NullReferenceException on the first read. Object members such as Value and Tag are
        /// copied as references, so the new struct shares those objects with prop.
        /// </summary>
        public FileProperty(IFileProperty prop)
        {
            this.PropId = prop.PropId;
            this.PropSetId = prop.PropSetId;
            this.Value = prop.Value;
            this.Name = prop.Name;
            this.DisplayName = prop.DisplayName;
            this.PropertyDataType = prop.PropertyDataType;
            this.ReadWrite = prop.ReadWrite;
            this.CanRemove = prop.CanRemove;
            this.CanCreateNew = prop.CanCreateNew;
            this.Classification = prop.Classification;
            this.GlobalKey = prop.GlobalKey;
            this.Tag = prop.Tag;
            this.ProviderId = prop.ProviderId;
            this.IsDefined = prop.IsDefined;
        }
    }
}
