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
    /// Thin wrapper over the portable UpdateRefObject held in InternalImpl; every property reads
    /// and writes through it, so this instance keeps no state of its own.
    /// </summary>
    [Serializable]
    public sealed class UpdateRefObject : ISerializable
    {
        [XmlElement("Directory")] 
        public string Directory
        {
            get => InternalImpl.Directory;
            set => InternalImpl.Directory = value;
        }

        [XmlElement("Reference")] 
        public FileReferenceIn[] Refs
        {
            // Each get builds a new converted array, so changing an element of the returned array
            // does not reach InternalImpl; assign the whole array back instead.
            get => InternalImpl.Refs != null
                ? Array.ConvertAll(InternalImpl.Refs, TypeConversionFactory.FromNetStandard)
                : null;
            // Null is passed through as null rather than as an empty array, so "no references" and
            // "zero references" stay distinct after a round trip.
            set => InternalImpl.Refs = value == null
                ? null
                : Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
        }
        
        /// <summary>
        /// Gets or sets list of <see cref="Utils.SerializableKeyValuePair{TKey,TVal}"/>
        /// </summary>
        [XmlIgnore]
        public List<SerializableKeyValuePair> Props
        {
            // Like Refs, the getter returns a fresh list on every call; calling Add on it is lost,
            // so set the whole list back.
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
            // Wrappers share the portable element objects instead of copying them, so changes made
            // through a returned element do reach this instance.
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
        /// Kept internal so sibling wrappers and TypeConversionFactory can wrap or unwrap the
        /// portable object directly; replacing it swaps all stored values at once.
        /// </summary>
        internal NetStandard.DataType.UpdateRefObject InternalImpl { get; set; } =
            new NetStandard.DataType.UpdateRefObject();

        /// <summary>
        /// A public parameterless constructor is required by XmlSerializer.
        /// </summary>
        public UpdateRefObject()
        {
        }
        
        /// <summary>
        /// Caches the passed-in values in this, <see cref="UpdateRefObject"/>, instance
        /// </summary>
        /// <param name="path">
        /// Represent the directory, or a folder path, containig the ref file needing to be processed.
        /// </param>
        /// <param name="references">
        /// Represent the array containing the references which needs to be processed.
        /// </param>
        /// <param name="properties">
        /// Represent <see cref="System.Collections.Generic.List{T}"/> of key-value pair that needs to
        /// be added/processed. The key-value pair has type <see cref="Utils.SerializableKeyValuePair{TKey,TVal}"/>
        /// </param>
        /// <param name="expectedException">
        /// Represents the expected exception (if any) that is supposed to be thrown while processing.
        /// </param>
        /// <param name="resultProperties">
        /// Represents the expected result after the processing of ref file.
        /// </param>
        public UpdateRefObject(string path, FileReferenceIn[] references,
            List<SerializableKeyValuePair> properties,
            string expectedException,
            ProviderPropertyResult[] resultProperties)
        {
            // Each assignment goes through the converting setters, so null arguments stay null and
            // arrays are converted once here.
            Directory = path;
            Refs = references;
            Props = properties;
            Exception = expectedException;
            ResultProperties = resultProperties;
        }
        
        /// <summary>
        /// Binary serialization writes the portable object's data, so the stored shape is that of
        /// the portable type.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            InternalImpl.GetObjectData(info, context);
        }
    }
}
