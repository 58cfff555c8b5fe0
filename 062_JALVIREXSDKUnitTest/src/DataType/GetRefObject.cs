/*
 * Carries a directory, provider properties, reference arrays with their counts, provider results
 * and an exception string, all stored in a NetStandard GetRefObject held by InternalImpl. Each
 * property converts between this assembly's types and the NetStandard ones through
 * TypeConversionFactory on every get and set. Getters therefore return newly built lists and
 * arrays, and edits to those containers are lost unless assigned back. GetRefObjectList wraps the
 * NetStandard list the same way, wrapping each inner item instead of converting it, and both
 * classes pass ISerializable calls to their inner objects.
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
    public sealed class GetRefObjectList: ISerializable
    {
        /// <summary>
        /// Holds the whole list. The property below never keeps the wrapper array itself.
        /// </summary>
        private readonly NetStandard.DataType.GetRefObjectList _impl = new NetStandard.DataType.GetRefObjectList();

        [XmlElement("GetRefObject")]
        public GetRefObject[] GetRefObjs
        {
            // Each returned element wraps the same inner item, so setting a property on an element
            // changes the stored list, while replacing an element of the returned array does not.
            // A null inner array or a null value passed to the setter reaches Array.ConvertAll,
            // which throws ArgumentNullException.
            get => Array.ConvertAll(_impl.GetRefObjs, x => new GetRefObject {InternalImpl = x});
            set => _impl.GetRefObjs = Array.ConvertAll(value, x => x.InternalImpl);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            _impl.GetObjectData(info,context);
        }
    }

    [Serializable]
    public sealed class GetRefObject : ISerializable
    {
        public GetRefObject()
        {
        }

        /// <summary>
        /// Converts each argument to its NetStandard form first, keeping a null collection as null
        /// rather than making it empty, then builds the inner object in one call. numberOfReference
        /// and noComposedRefs are stored as given and are not compared with the array lengths.
        /// </summary>
        public GetRefObject(string path, List<SerializableKeyValuePair<string, string>> providerProperties,
            int numberOfReference, FileReference[] references, int noComposedRefs,
            ComposedFileReference[] composedRefs, string expectedException, ProviderPropertyResult[] resultProperties)
        {
            var providerProps = providerProperties == null
                ? null
                : new List<NetStandard.Utils.SerializableKeyValuePair<string, string>>(
                    providerProperties.Select(TypeConversionFactory.ToNetStandard));

            var refs = references == null ? null: Array.ConvertAll(references, TypeConversionFactory.ToNetStandard);
            var compRefs = composedRefs == null ? null: Array.ConvertAll(composedRefs, TypeConversionFactory.ToNetStandard);
            var resProps = resultProperties == null ? null : Array.ConvertAll(resultProperties, x => x.InternalImpl);

            // Replaces the default instance set by the InternalImpl initializer.
            InternalImpl= new NetStandard.DataType.GetRefObject(path, providerProps,
                numberOfReference, refs, noComposedRefs,
                compRefs, expectedException, resProps);
        }

        [XmlElement("Directory")]
        public string Directory
        {
            get => InternalImpl.Directory;
            set => InternalImpl.Directory = value;
        }

        [XmlIgnore]
        public List<SerializableKeyValuePair<string, string>> Props
        {
            // A new list is built on every read, so Props.Add on the result leaves the object
            // unchanged. Build the list and assign it instead.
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
        [XmlElement("Property")]
        public SerializableKeyValuePair<string, string>[] PropsXml
        {
            get => Props?.ToArray();
            set => Props = value?.ToList();
        }

        [XmlElement("NumberOfReference")]
        public int NoRefs
        {
            get => InternalImpl.NoRefs;
            set => InternalImpl.NoRefs = value;
        }

        /// <summary>
        /// XmlElement on an array writes each item as its own Reference element, with no wrapping
        /// element.
        /// </summary>
        [XmlElement("Reference")]
        public FileReference[] Refs
        {
            get => InternalImpl.Refs != null ? Array.ConvertAll(InternalImpl.Refs, TypeConversionFactory.FromNetStandard) : null;
            set => InternalImpl.Refs = value == null ? null : Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
        }

        [XmlElement("NumberOfComposedReference")]
        public int NoComposedRefs
        {
            get => InternalImpl.NoComposedRefs;
            set => InternalImpl.NoComposedRefs = value;
        }

        [XmlElement("ComposedReference")]
        public ComposedFileReference[] ComposedRefs
        {
            get => InternalImpl.ComposedRefs != null ? Array.ConvertAll(InternalImpl.ComposedRefs, TypeConversionFactory.FromNetStandard) : null;
            set => InternalImpl.ComposedRefs = value == null ? null: Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
        }

        [XmlElement("ExpectedException")]
        public string ExpectedEx
        {
            get => InternalImpl.ExpectedEx;
            set => InternalImpl.ExpectedEx = value;
        }

        /// <summary>
        /// Not set by the constructor. It keeps whatever the inner object holds until it is
        /// assigned or loaded from XML.
        /// </summary>
        [XmlElement("ProviderResult")]
        public ProviderResult[] ProviderResults
        {
            get => InternalImpl.ProviderResults != null ? Array.ConvertAll(InternalImpl.ProviderResults, TypeConversionFactory.FromNetStandard) : null;
            set => InternalImpl.ProviderResults = value == null ? null: Array.ConvertAll(value, TypeConversionFactory.ToNetStandard);
        }

        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties
        {
            // Items are wrapped, not copied, so they share state with the stored results.
            get => InternalImpl.ResultProperties != null ? Array.ConvertAll(InternalImpl.ResultProperties, x => new ProviderPropertyResult {InternalImpl = x}) : null;
            set => InternalImpl.ResultProperties = value == null ? null : Array.ConvertAll(value, x => x.InternalImpl);
        }

        /// <summary>
        /// Internal so sibling wrappers can attach an inner item directly. The initializer gives
        /// objects made by the parameterless constructor, as XmlSerializer makes them, a target for
        /// every setter.
        /// </summary>
        internal NetStandard.DataType.GetRefObject InternalImpl { get; set; } = new NetStandard.DataType.GetRefObject();

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            InternalImpl.GetObjectData(info, context);
        }
    }
}
