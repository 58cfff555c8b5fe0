using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    /// <summary>
    /// Only ThumbnailSize is carried over the wire and copied into the internal settings by ToTip;
    /// a new member needs both a DataMember and a line in ToTip.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v4")]
    class PropertySettings
    {
        [DataMember]
        public int ThumbnailSize { get; internal set; }

        public Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertySettings ToTip()
            => new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertySettings() { ThumbnailSize = this.ThumbnailSize };
    }

    /// <summary>
    /// The collection of PropertyValue data.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v4")]
    class PropertyValues
    {
        public PropertyValues()
        {
            this.Values = new List<PropertyValue>();
        }

        public PropertyValues(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyValues source)
        {
            // If the source or its Values is null, Values stays null here, unlike the
            // parameterless constructor, so AddValue and Merge would then throw on this instance.
            this.Values = source?.Values?.Select(v => new PropertyValue(v)).ToList();
        }

        [DataMember]
        public IList<PropertyValue> Values { get; private set; }

        /// <summary>
        /// Entries are only appended; the same data source, path and definition id can appear more
        /// than once.
        /// </summary>
        internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride)
        {
            this.Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
        }

        /// <summary>
        /// A null argument is a no-op, but a non-null argument whose Values is null throws when
        /// enumerated.
        /// </summary>
        internal void Merge(PropertyValues valuesToMerge)
        {
            if (valuesToMerge == null)
            {
                return;
            }

            foreach (var valueToMerge in valuesToMerge.Values)
            {
                // DisplayValue is passed as the override, so a merged entry keeps its display
                // value rather than falling back to Value.
                this.AddValue(valueToMerge.DataSourceId, valueToMerge.RelativePath, valueToMerge.PropertyDefinitionId, valueToMerge.Value, valueToMerge.DisplayValue);
            }
        }
    }

    /// <summary>
    /// The data holder of property data.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v4")]
    [KnownType(typeof(ImageInfo))]
    class PropertyValue
    {
        /// <summary>
        /// Constructor with data source id and file path
        /// </summary>
        /// <param name="dataSourceId">The data source id</param>
        /// <param name="relativePath">The relative path of the file to the data source</param>
        /// <param name="propertyDefinitionId">The id of the definition of the property</param>
        /// <param name="value">Value of the property</param>
        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value)
        {
            this.DataSourceId = dataSourceId;
            this.RelativePath = relativePath;
            this.PropertyDefinitionId = propertyDefinitionId;
            this.Value = value;
            // The four-argument constructor leaves DisplayValue null, which makes ToString fall
            // back to Value.
            this.DisplayValue = null;
        }

        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride)
            : this(dataSourceId, relativePath, propertyDefinitionId, value)
        {
            this.DisplayValue = displayValueOverride;
        }

        /// <summary>
        /// The source must not be null, since its members are read before the body runs.
        /// </summary>
        public PropertyValue(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyValue source)
            : this(source.DataSourceId, source.RelativePath, source.PropertyDefinitionId, source.Value, source.DisplayValue)
        {
        }

        /// <summary>
        /// Data source Id of the property
        /// </summary>
        [DataMember]
        public Guid DataSourceId { get; private set; }

        /// <summary>
        /// File path of the source file that the property comes from.
        /// NOTE: this is the path relative to its parent data source's path.
        /// ex) If Data source has path 'A://' and the file is 'A://F1/F2/filename.dwg', this property should be '/F1/F2/filename.dwg'
        /// </summary>
        [DataMember]
        public string RelativePath { get; private set; }

        /// <summary>
        /// Property Definition Id returned by Get PropertyDefinitions operation.
        /// *ID here includes Namespace name as its prefix*
        /// </summary>
        [DataMember]
        public string PropertyDefinitionId { get; private set; }

        /// <summary>
        /// The actual property values that AutoCAD or Inventor gives us.
        /// This value must be serializable.
        /// </summary>
        [DataMember]
        public object Value { get; private set; }
        /// <summary>
        /// The display value of the property.
        /// </summary>
        [DataMember]
        public object DisplayValue { get; private set; }

        private string StrDisplayValue => this.DisplayValue?.ToString();
        private string StrValue => this.Value?.ToString();

        /// <summary>
        /// The display value wins over the raw value, and the type name is used only when both are
        /// null.
        /// </summary>
        public override string ToString() => this.StrDisplayValue ?? this.StrValue ?? base.ToString();
    }
}
