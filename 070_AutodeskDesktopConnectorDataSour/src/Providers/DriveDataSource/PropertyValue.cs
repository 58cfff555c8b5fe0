using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a <see cref="Property"/> value and its corresponding <see cref="Item"/>.
    /// </summary>
    public class PropertyValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValue"/> class.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="propertyDefinitionId">The <see cref="Property"/> identifier.</param>
        /// <param name="value">The <see cref="Property"/> value.</param>
        public PropertyValue(string itemId, string propertyDefinitionId, object value)
            : this(itemId, propertyDefinitionId, value, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValue"/> class.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="propertyDefinitionId">The <see cref="Property"/> identifier.</param>
        /// <param name="value">The <see cref="Property"/> value.</param>
        /// <param name="displayValue">The display value of the <see cref="Property"/> to show the user.</param>
        public PropertyValue(string itemId, string propertyDefinitionId, object value, object displayValue)
        {
            ItemId = itemId;
            PropertyDefinitionId = propertyDefinitionId;
            Value = value;
            DisplayValue = displayValue;
        }

        /// <summary>
        /// Gets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets the <see cref="Property"/> identifier.
        /// </summary>
        public string PropertyDefinitionId { get; set; }

        /// <summary>
        /// Gets the <see cref="Property"/> value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets the display value of the <see cref="Property"/> to show the user.
        /// </summary>
        public object DisplayValue { get; set; }

        /// <summary>
        /// Value and DisplayValue are passed as plain objects without conversion, so their types
        /// must be ones the host can handle.
        /// </summary>
        internal ProviderViews.PropertyValue ToProviderViews()
        {
            return new ProviderViews.PropertyValue(ItemId, PropertyDefinitionId, Value, DisplayValue);
        }
    }
}
