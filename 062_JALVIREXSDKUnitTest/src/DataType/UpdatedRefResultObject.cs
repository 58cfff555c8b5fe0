using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using SerializableKeyValuePair = JALVIREX.SDK.UnitTest.Utils.SerializableKeyValuePair<string, string>;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Represents the processed result after applying the requested operation of particular Reference Provider on the passed
    /// array of reference files.
    /// </summary>
    [Serializable]
    public sealed class UpdatedRefResultObject : ISerializable
    {
        /// <summary>
        /// Returns the presently configured directory path.
        /// </summary>
        [XmlElement("Directory")]
        public string Directory
        {
            // All properties are stored in InternalImpl, so replacing InternalImpl swaps every
            // value at once.
            get => InternalImpl.Directory;
            set => InternalImpl.Directory = value;
        }
        
        /// <summary>
        /// Gets the name of the Reference Provider.
        /// </summary>
        [XmlElement("ProviderName")]
        public string ProviderName
        {
            get => InternalImpl.ProviderName;
            set => InternalImpl.ProviderName = value;
        }
        
        /// <summary>
        /// Processed result after applying the requested operation on the passed array of reference files.
        /// </summary>
        [XmlElement("UpdatedReferences")]
        public UpdatedFileReference[] UpdatedFileReferences
        {
            // Each get returns a freshly converted array of structs, so changing an element of it
            // does not reach stored data.
            get => InternalImpl.UpdatedFileReferences != null
                    ? Array.ConvertAll(InternalImpl.UpdatedFileReferences,
                    TypeConversionFactory.FromNetStandard)
                : null;
            // Null stays null; an empty array stays empty.
            set => InternalImpl.UpdatedFileReferences = value == null
                ? null
                : Array.ConvertAll(value, TypeConversionFactory.ToNetStandard); 
        }
        
        /// <summary>
        /// Gets or sets list of <see cref="Utils.SerializableKeyValuePair{TKey,TVal}"/>
        /// </summary>
        [XmlIgnore]
        public List<SerializableKeyValuePair> Props
        {
            // The getter returns a new list on each call, so Add on it is lost; set the whole list
            // back.
            get => InternalImpl.Props != null
                ? new List<SerializableKeyValuePair>(InternalImpl.Props.Select(TypeConversionFactory.FromNetStandard))
                : null;
            set => InternalImpl.Props = value == null
                ? null
                : new List<NetStandard.Utils.SerializableKeyValuePair<string, string>>(
                    value.Select(TypeConversionFactory.ToNetStandard));
        }

        /// <summary>
        /// XML form of Props; an array is read whole and then set, so the loaded items are stored.
        /// </summary>
        [XmlElement("Property")]
        public SerializableKeyValuePair[] PropsXml
        {
            get => Props?.ToArray();
            set => Props = value?.ToList();
        }
        
        /// <summary>
        /// Gets or sets the expected Exception message after operation is performed.
        /// </summary>
        [XmlElement("Exception")]
        public string Exception
        {
            get => InternalImpl.Exception;
            set => InternalImpl.Exception = value;
        }
        
        /// <summary>
        /// Gets or sets <see cref="ProviderPropertyResult"/> array
        /// </summary>
        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties
        {
            // Wrappers share the portable elements, so changes made through an element reach this
            // instance, unlike the struct arrays above.
            get => InternalImpl.ResultProperties != null
                ? Array.ConvertAll(InternalImpl.ResultProperties,
                    (x => new ProviderPropertyResult {InternalImpl = x}))
                : null;
            // A null element in the array would throw here when InternalImpl is read from it.
            set => InternalImpl.ResultProperties = value == null
                ? null
                : Array.ConvertAll(value, x =>
                {
                    return x.InternalImpl;
                });
        }

        /// <summary>
        /// Set directly by UpdatedRefResultObjectList when wrapping portable elements.
        /// </summary>
        internal NetStandard.DataType.UpdatedRefResultObject InternalImpl { get; set; } =
            new NetStandard.DataType.UpdatedRefResultObject();

        /// <summary>
        /// Required by XmlSerializer.
        /// </summary>
        public UpdatedRefResultObject()
        {
        }
        
        /// <summary>
        /// Serialized data comes entirely from the portable object.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            InternalImpl.GetObjectData(info, context);
        }
    }
}
