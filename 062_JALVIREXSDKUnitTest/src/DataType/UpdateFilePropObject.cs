/*
 * Describes an update of properties on one file: a path, provider properties as key/value pairs,
 * FilePropertyIn values, an exception string and optional result properties. As with GetRefObject,
 * every member lives in a NetStandard UpdateFilePropObject held by InternalImpl. Each accessor
 * converts through TypeConversionFactory or wraps items, so reading a collection returns a fresh
 * container.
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
    public sealed class UpdateFilePropObject : ISerializable
    {
        public UpdateFilePropObject()
        {
        }

        /// <summary>
        /// Sets each value through its property, so the same conversions and null handling apply.
        /// resultProperties may be omitted and is then stored as null.
        /// </summary>
        public UpdateFilePropObject(string path, List<SerializableKeyValuePair<string, string>> properties,
            FilePropertyIn[] fileProps, string exception, ProviderPropertyResult[] resultProperties = null)
        {
            FilePath = path;
            Props = properties;
            FileProps = fileProps;
            Exception = exception;
            ResultProperties = resultProperties;
        }

        [XmlElement("FilePath")]
        public string FilePath
        {
            get => InternalImpl.FilePath;
            set => InternalImpl.FilePath = value;
        }

        [XmlIgnore]
        public List<SerializableKeyValuePair<string, string>> Props
        {
            // A new list is built on each read, and changes to it are not written back.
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

        /// <summary>
        /// FilePropertyIn is a struct, so the returned array holds copies. To keep an edit to an
        /// element, assign the whole array back.
        /// </summary>
        [XmlElement("FileProperties")]
        public FilePropertyIn[] FileProps
        {
            get => InternalImpl.FileProps != null ? Array.ConvertAll(InternalImpl.FileProps, TypeConversionFactory.FromNetStandard) : null;
            set => InternalImpl.FileProps = value == null ? null : Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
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
            // Wrapped items share the inner results, and a null array stays null in both
            // directions.
            get => InternalImpl.ResultProperties != null ? Array.ConvertAll(InternalImpl.ResultProperties, x => new ProviderPropertyResult {InternalImpl = x}) : null;
            set => InternalImpl.ResultProperties = value == null ? null : Array.ConvertAll(value, x => x.InternalImpl);
        }

        /// <summary>
        /// The default inner instance lets property setters work after the parameterless
        /// constructor.
        /// </summary>
        internal NetStandard.DataType.UpdateFilePropObject InternalImpl { get; set; } = new NetStandard.DataType.UpdateFilePropObject();

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            InternalImpl.GetObjectData(info, context);
        }
    }
}
