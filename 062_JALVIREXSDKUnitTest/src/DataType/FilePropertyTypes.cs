/*
 * Serializable test-data types for file property tests, each a thin shell over a matching
 * NetStandard.DataType object held in InternalImpl or _impl. Every property getter and setter
 * reads or writes that inner object, so a shell keeps no data of its own. Array and list
 * properties convert element by element on each access: getters wrap or convert the inner items
 * into new outer objects, setters unwrap the given ones, and null passes through as null both
 * ways. GetObjectData hands serialization to the inner object, so the serialized form is the inner
 * object's.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace JALVIREX.SDK.UnitTest.DataType
{
    [Serializable, XmlType("ProviderPropertyResult")]
    public class ProviderPropertyResult : ISerializable
    {
        [XmlElement("Name")]
        public string Name
        {
            get => InternalImpl.Name;
            set => InternalImpl.Name = value;
        }

        [XmlElement("Value")]
        public string Value
        {
            get => InternalImpl.Value;
            set => InternalImpl.Value = value;
        }
        [XmlElement("IsGlobal")]
        public bool IsGlobal
        {
            get => InternalImpl.IsGlobal;
            set => InternalImpl.IsGlobal = value;
        }

        [XmlElement("TranslateValueToFullPath")]
        public bool? TranslateValueToFullPath
        {
            get => InternalImpl.TranslateValueToFullPath;
            set => InternalImpl.TranslateValueToFullPath = value;
        }

        /// <summary>
        /// Backing object for every property; starts as a new empty instance and is replaced when a
        /// collection getter wraps an existing inner item.
        /// </summary>
        internal NetStandard.DataType.ProviderPropertyResult InternalImpl { get; set; } = new();

        public ProviderPropertyResult()
            { }

        public ProviderPropertyResult(string name, string value, bool isGlobal, bool? translateValueToFullPath)
        {
            Name = name;
            Value = value;
            IsGlobal = isGlobal;
            TranslateValueToFullPath = translateValueToFullPath;
        }

        /// <summary>
        /// Copies name, value and the global flag from the contract object;
        /// TranslateValueToFullPath comes from the separate argument, not from provPropResult.
        /// </summary>
        public ProviderPropertyResult(IProviderPropertyResult provPropResult, bool? translateValueToFullPath)
        {
            Name = provPropResult.Name;
            Value = provPropResult.Value;
            IsGlobal = provPropResult.IsGlobal;
            TranslateValueToFullPath = translateValueToFullPath;
        }

        #region ISerializable implementation

        public void GetObjectData(SerializationInfo info, StreamingContext context) =>
            InternalImpl.GetObjectData(info, context);
        #endregion // ISerializable
    }

    [Serializable]
    public sealed class GetFilePropObjectList : ISerializable
    {
        /// <summary>
        /// Readonly and never reassigned, unlike InternalImpl on the other types, so a list shell
        /// cannot be built around an existing inner list object.
        /// </summary>
        private readonly NetStandard.DataType.GetFilePropObjectList _impl = new();

        [XmlElement("GetFilePropObject")]
        public GetFilePropObject[] GetFilePropObjs
        {
            // Each get builds new shells around the inner items, so the array is a fresh copy; the
            // shells still share the inner items, so setting their properties changes stored data,
            // while replacing array slots does not.
            get => _impl.GetFilePropObjs?.Select(x => new GetFilePropObject() { InternalImpl = x }).ToArray();
            set => _impl.GetFilePropObjs = value?.Select(x => x.InternalImpl).ToArray();
        }

        #region ISerializable implementation   

        public void GetObjectData(SerializationInfo info, StreamingContext context) =>
            _impl.GetObjectData(info, context);

        #endregion
    }

    [Serializable]
    public sealed class GetFilePropObject : ISerializable
    {
        [XmlElement("FilePath")]
        public string FilePath
        {
            get => InternalImpl.FilePath;
            set => InternalImpl.FilePath = value;
        }

        [XmlIgnore]
        public List<SerializableKeyValuePair<string, string>> Props
        {
            // Returns a new list on every get, so Add or Remove on the result is lost; assign a
            // whole list to change the stored props.
            get => InternalImpl.Props?.Select(TypeConversionFactory.FromNetStandard).ToList();
            set => InternalImpl.Props = value?.Select(TypeConversionFactory.ToNetStandard).ToList();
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

        [XmlElement("NumberOfFileProperties")]
        public int NoOfFileProps
        {
            get => InternalImpl.NoOfFileProps;
            set => InternalImpl.NoOfFileProps = value;
        }

        [XmlElement("FileProperties")]
        public FileProperty[] FileProps
        {
            // Converted through TypeConversionFactory in both directions on every access, as Props
            // is.
            get => InternalImpl.FileProps?.Select(TypeConversionFactory.FromNetStandard).ToArray();
            set => InternalImpl.FileProps = value?.Select(TypeConversionFactory.ToNetStandard).ToArray();
        }

        [XmlElement("ExpectedException")]
        public string ExpectedEx
        {
            get => InternalImpl.ExpectedEx;
            set => InternalImpl.ExpectedEx = value;
        }

        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties
        {
            // Same wrapping as GetFilePropObjs: the shells share the inner results, and a null
            // inner array yields null.
            get => InternalImpl.ResultProperties?.Select(x => new ProviderPropertyResult() { InternalImpl = x }).ToArray();
            set => InternalImpl.ResultProperties = value?.Select(x => x.InternalImpl).ToArray();
        }

        #region ISerializable implementation
        internal NetStandard.DataType.GetFilePropObject InternalImpl { get; set; } = new();

        public GetFilePropObject()
        { }

        /// <summary>
        /// resultProperties defaults to null, which the setter's null check stores as a null inner
        /// array.
        /// </summary>
        public GetFilePropObject(
              string path
            , List<SerializableKeyValuePair<string, string>> properties
            , int numberOfFileProps
            , FileProperty[] fileProps
            , string expectedException
            , ProviderPropertyResult[] resultProperties = null)
        {
            FilePath = path;
            Props = properties;
            NoOfFileProps = numberOfFileProps;
            FileProps = fileProps;
            ExpectedEx = expectedException;
            ResultProperties = resultProperties;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) =>
               InternalImpl.GetObjectData(info, context);
        #endregion // ISerializable
    }
}
