namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Interface expressing a Longin Item Report Property.
    /// </summary>
    internal interface IProperty
    {
        /// <summary>
        /// Gets or sets the id of the property.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the PropertyDataType of property value.
        /// </summary>
        PropertyDataType ValueDataType { get; set; }

        /// <summary>
        /// Gets or sets the PropertyDataType of property display.
        /// </summary>
        PropertyDataType DisplayDataType { get; set; }

        /// <summary>
        /// Gets or sets the format string of the property.
        /// </summary>
        string FormatString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to make this property visible.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the derived properties.
        /// </summary>
        /// <value>
        /// The derived properties.
        /// </value>
        /// <example>
        /// For example, imageinfo property is derived  from the base property "FileThumbnailPreview".
        /// </example>
        System.Collections.Generic.IEnumerable<string> DerivedPropertyIds { get; set; }
    }
}
