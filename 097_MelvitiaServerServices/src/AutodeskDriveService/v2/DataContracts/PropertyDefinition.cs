namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes a <see cref="PropertyValue"/> that is available for a particular data source.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class PropertyDefinition
    {
        /// <summary>
        /// DisplayDataType defaults to None here; the five-argument overload replaces it.
        /// </summary>
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType)
        {
            this.Id = id;
            this.DisplayName = displayName;
            this.ValueDataType = valueDataType;
            this.DisplayDataType = DataType.None;
            this.FormatString = formatString;
        }

        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType)
            : this(id, displayName, formatString, valueDataType)
        {
            this.DisplayDataType = displayDataType;
        }

        /// <summary>
        /// Throws NullReferenceException on a null source.
        /// </summary>
        public PropertyDefinition(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition source)
            : this(source.Id, source.DisplayName, source.FormatString, source.ValueDataType.ToEnum<DataType>(), source.DisplayDataType.ToEnum<DataType>())
        {
        }

        /// <summary>
        /// unique Id of the property within a single data source.
        /// </summary>
        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// Human readable, unique name of the property.
        /// </summary>
        [DataMember]
        public string DisplayName { get; private set; }

        /// <summary>
        /// Type that defines the value of the property.
        /// </summary>
        [DataMember]
        public DataType ValueDataType { get; private set; }

        /// <summary>
        /// Type that describes how the property should be displayed to the user.
        /// </summary>
        [DataMember]
        public DataType DisplayDataType { get; private set; }

        /// <summary>
        /// Optional string that determines how the property should be formatted.
        /// </summary>
        /// <remarks>Example: If this property is a numeric field with a value of 1234.5678, setting
        /// the display format string to "#,##0.00" would cause the resultant string to be "1,234.57".</remarks>
        [DataMember]
        public string FormatString { get; private set; }

        /// <summary>
        /// Equality rests only on Id, ignoring case. "Size" and "SIZE" compare equal even when
        /// their display names or types differ, so sets and dictionaries keep just one of them.
        /// </summary>
        public override bool Equals(object obj)
        {
            PropertyDefinition pd = obj as PropertyDefinition;
            if (pd == null)
                return false;

            return string.Equals(this.Id, pd.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Must stay consistent with Equals: the hash uses the same case-insensitive comparer on
        /// Id. A null Id gives a hash instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Id);
        }
    }
}
