namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes an instance of <see cref="PropertyDefinition"/> for a particular data source item.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    [KnownType(typeof(ImageInfo))]
    class PropertyValue
    {
        /// <summary>
        /// DisplayValue starts null, so ToString falls back to Value.
        /// </summary>
        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value)
        {
            this.DataSourceId = dataSourceId;
            this.RelativePath = relativePath;
            this.PropertyDefinitionId = propertyDefinitionId;
            this.Value = value;
            this.DisplayValue = null;
        }

        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride)
            : this(dataSourceId, relativePath, propertyDefinitionId, value)
        {
            this.DisplayValue = displayValueOverride;
        }

        /// <summary>
        /// Throws NullReferenceException on a null source.
        /// </summary>
        public PropertyValue(vtip.PropertyValue source)
            : this(source.DataSourceId, source.RelativePath, source.PropertyDefinitionId, source.Value, source.DisplayValue)
        {
        }

        /// <summary>
        /// id that uniquely identifies the data source
        /// </summary>
        [DataMember]
        public Guid DataSourceId { get; private set; }

        /// <summary>
        /// Item relative path to within the data source.
        /// </summary>
        [DataMember]
        public string RelativePath { get; private set; }

        /// <summary>
        /// Unique Id that identifies the type of property.
        /// </summary>
        [DataMember]
        public string PropertyDefinitionId { get; private set; }

        /// <summary>
        /// The value the property.
        /// </summary>
        [DataMember]
        public object Value { get; private set; }

        /// <summary>
        /// The object that should be displayed when the property value is shown in the UI;
        /// if not null, it is shown instead of the value.
        /// </summary>
        [DataMember]
        public object DisplayValue { get; private set; }

        private string StrDisplayValue
        {
            get { return DisplayValue == null ? null : DisplayValue.ToString(); }
        }

        private string StrValue
        {
            get { return Value == null ? null : Value.ToString(); }
        }

        /// <summary>
        /// Uses the display value first, then the value, then the type name. For example, Value
        /// 1234 with DisplayValue "1.2 KB" gives "1.2 KB".
        /// </summary>
        public override string ToString()
        {
            return StrDisplayValue ?? StrValue ?? base.ToString();
        }
    }
}
