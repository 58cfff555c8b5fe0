/*
 * Serializable descriptions of item properties and their values. PropertyDefinition names a
 * property and says how it is typed and shown; it equals another definition by Id alone, ignoring
 * case. PropertyValue ties one value, and optionally a display override, to a property id and to
 * an item given by data source id and relative path. PropertyValues gathers such values into a
 * list that Merge can extend from another set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    [DataContract(Namespace = Constants.Namespace)]
    public class PropertyDefinition
    {
        /// <summary>
        /// Base constructor: no display data type, visible, and an empty rather than null list of
        /// derived property ids.
        /// </summary>
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType)
        {
            Id = id;
            DisplayName = displayName;
            ValueDataType = valueDataType;
            DisplayDataType = DataType.None;
            FormatString = formatString;
            IsVisible = true;
            DerivedPropertyIds = Enumerable.Empty<string>();
        }

        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType, bool isVisible = true)
            : this(id, displayName, formatString, valueDataType)
        {
            DisplayDataType = displayDataType;
            IsVisible = isVisible;
        }
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType, bool isVisible, IEnumerable<string> derivedPropertyIds)
            : this(id, displayName, formatString, valueDataType, displayDataType, isVisible)
        {
            // Passing null here replaces the empty default with null.
            DerivedPropertyIds = derivedPropertyIds;
        }

        [DataMember]
        public string Id { get; private set; }
        [DataMember]
        public string DisplayName { get; private set; }
        [DataMember]
        public DataType ValueDataType { get; private set; }
        [DataMember]
        public DataType DisplayDataType { get; private set; }
        [DataMember]
        public string FormatString { get; private set; }
        [DataMember]
        public bool IsVisible { get; private set; }
        [DataMember]
        public IEnumerable<string> DerivedPropertyIds { get; private set; }

        /// <summary>
        /// Only Id takes part, compared ordinally and case-insensitively. Definitions with Ids
        /// "Size" and "SIZE" are equal even when their display names or types differ, and two
        /// definitions with null Ids are also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as PropertyDefinition;
            if (other == null) return false;
            return string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as Equals, so equal definitions hash alike in
        /// sets and dictionaries; a null Id hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
        }
    }

    [DataContract(Namespace = Constants.Namespace)]
    public class PropertyValues
    {
        public PropertyValues() : this(Enumerable.Empty<PropertyValue>()) { }

        /// <summary>
        /// The values are copied into a new list, so later additions do not touch the caller's
        /// sequence.
        /// </summary>
        public PropertyValues(IEnumerable<PropertyValue> propertyValues)
        {
            propertyValues.IsNotNull(nameof(propertyValues));
            Values = new List<PropertyValue>(propertyValues);
        }

        internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride)
        {
            Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
        }

        /// <summary>
        /// Appends every value of the other set without checking for duplicates, so the same item
        /// and property can appear twice. A null set merges nothing. The other set's DisplayValue
        /// is passed on as the override, so it is kept.
        /// </summary>
        internal void Merge(PropertyValues valuesToMerge)
        {
            if (valuesToMerge == null) return;
            foreach (var val in valuesToMerge.Values)
            {
                AddValue(val.DataSourceId, val.RelativePath, val.PropertyDefinitionId, val.Value, val.DisplayValue);
            }
        }

        [DataMember]
        public IList<PropertyValue> Values { get; private set; }

    }

    /// <summary>
    /// KnownType lets an ImageInfo be serialized in the object-typed Value and DisplayValue
    /// members.
    /// </summary>
    [DataContract(Namespace = Constants.Namespace)]
    [KnownType(typeof(ImageInfo))]
    public class PropertyValue
    {
        /// <summary>
        /// DisplayValue starts as null, so ToString falls back to Value.
        /// </summary>
        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value)
        {
            DataSourceId = dataSourceId;
            RelativePath = relativePath;
            PropertyDefinitionId = propertyDefinitionId;
            Value = value;
            DisplayValue = null;
        }

        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride)
            : this(dataSourceId, relativePath, propertyDefinitionId, value)
        {
            DisplayValue = displayValueOverride;
        }

        private string StrDisplayValue
        {
            get
            {
                if (DisplayValue == null) return null;
                return DisplayValue.ToString();
            }
        }

        private string StrValue
        {
            get
            {
                if (Value == null) return null;
                return Value.ToString();
            }
        }

        /// <summary>
        /// Prefers the display value, then the value, then the type name from object.ToString. For
        /// example, Value 1024 with DisplayValue "1 KB" gives "1 KB"; without a display value it
        /// gives "1024".
        /// </summary>
        public override string ToString()
        {
            return StrDisplayValue ?? StrValue ?? base.ToString();
        }

        [DataMember]
        public Guid DataSourceId { get; private set; }
        [DataMember]
        public string RelativePath { get; private set; }
        [DataMember]
        public string PropertyDefinitionId { get; private set; }
        [DataMember]
        public object Value { get; private set; }
        [DataMember]
        public object DisplayValue { get; private set; }
    }
}
