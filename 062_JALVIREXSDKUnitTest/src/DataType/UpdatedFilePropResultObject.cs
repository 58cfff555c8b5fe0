/*
 * Describes the result of a property update for one file: its path, a provider name, provider
 * properties, an exception string, result properties and an UpdatedFileProperty array.
 * UpdatedFilePropResultObject forwards each member to a NetStandard object in InternalImpl,
 * converting through TypeConversionFactory or wrapping items on every access.
 * UpdatedFilePropResultObjectList wraps an array of those inner objects the same way.
 * ISerializable calls go to the inner objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.Utils;

namespace JALVIREX.SDK.UnitTest.DataType
{
    [Serializable]
    public sealed class UpdatedFilePropResultObjectList : ISerializable
    {
        private readonly NetStandard.DataType.UpdatedFilePropResultObjectList _impl = new NetStandard.DataType.UpdatedFilePropResultObjectList();

        [XmlElement("UpdatedFilePropResultObject")]
        public UpdatedFilePropResultObject[] UpdatedFilePropResultObjs
        {
            // Elements wrap the stored inner items, so edits to an element's properties persist. A
            // null array is passed through as null in both directions.
            get => _impl.UpdatedFilePropResultObjs != null ? Array.ConvertAll(_impl.UpdatedFilePropResultObjs, x => new UpdatedFilePropResultObject {InternalImpl = x}) : null;
            set => _impl.UpdatedFilePropResultObjs = value == null ? null : Array.ConvertAll(value, x => x.InternalImpl);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            _impl.GetObjectData(info, context);
        }
    }

    /// <summary>
    /// Has only the implicit parameterless constructor, so it is filled through its setters, by
    /// XML, or by the list wrapper pointing it at an inner item.
    /// </summary>
    [Serializable]
    public sealed class UpdatedFilePropResultObject : ISerializable
    {
        [XmlElement("FilePath")]
        public string FilePath
        {
            get => InternalImpl.FilePath;
            set => InternalImpl.FilePath = value;
        }

        /// <summary>
        /// The C# name is Name but the XML element is ProviderName. Renaming the property leaves
        /// the XML unchanged, while editing the attribute string changes the format.
        /// </summary>
        [XmlElement("ProviderName")]
        public string Name
        {
            get => InternalImpl.Name;
            set => InternalImpl.Name = value;
        }

        [XmlIgnore]
        public List<SerializableKeyValuePair<string, string>> Props
        {
            // A fresh list is built on each read, converted item by item. Assign a new list to
            // change it.
            get => InternalImpl.Props != null
                ? new List<SerializableKeyValuePair<string, string>>(
                    InternalImpl.Props.Select(TypeConversionFactory.FromNetStandard))
                : null;
            set => InternalImpl.Props = value == null
                ? null
                : new List<NetStandard.Utils.SerializableKeyValuePair<string, string>>(value.Select(TypeConversionFactory.ToNetStandard));
        }

        /// <summary>
        /// XML form of Props; an array is read whole and then set, so the loaded items are stored.
        /// </summary>
        [XmlElement("ProviderProperty")]
        public SerializableKeyValuePair<string, string>[] PropsXml
        {
            get => Props?.ToArray();
            set => Props = value?.ToList();
        }

        [XmlElement("Exception")]
        public string Exception
        {
            get => InternalImpl.Exception;
            set => InternalImpl.Exception = value;
        }

        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties
        {
            get => InternalImpl.ResultProperties != null ? Array.ConvertAll(InternalImpl.ResultProperties, x => new ProviderPropertyResult {InternalImpl = x}) : null;
            set => InternalImpl.ResultProperties = value == null ? null : Array.ConvertAll(value, x => x.InternalImpl);
        }

        [XmlElement("UpdatedFileProperties")]
        public UpdatedFileProperty[] UpdatedFileProperties
        {
            // UpdatedFileProperty is a struct, so the array read here holds copies. Edits must be
            // assigned back as a whole array.
            get => InternalImpl.UpdatedFileProperties != null ? Array.ConvertAll(InternalImpl.UpdatedFileProperties, TypeConversionFactory.FromNetStandard) : null;
            set =>
                InternalImpl.UpdatedFileProperties = value == null ? null : Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
        }

        /// <summary>
        /// Internal so the list wrapper can point a new wrapper at an existing inner item. The
        /// initializer gives standalone objects a target.
        /// </summary>
        internal NetStandard.DataType.UpdatedFilePropResultObject InternalImpl { get; set; } = new NetStandard.DataType.UpdatedFilePropResultObject();

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            InternalImpl.GetObjectData(info, context);
        }
    }
}
