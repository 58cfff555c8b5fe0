using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    /// <summary>Describes a property supported by the factory.</summary>
    public class PropertyDefinition
    {
        /// <summary>Initializes a new <see cref="PropertyDefinition" /> instance.</summary>
        /// <param name="id">Unique identifier of the property.</param>
        /// <param name="formatString">Format string initialized with the property data values, which is used to computed after all other derived column properties comprising the format text are known.</param>
        /// <param name="valueDataType">Data type of the property value.</param>
        /// <param name="displayDataType">Data type of the  how the property value should be displayed to the user, which may differ from the actual property value data type.</param>
        /// <param name="derivedPropertyIds">Enumerable which contains the global identifiers of 0..N computed properties.</param>
        public PropertyDefinition(string id, string formatString, DataType valueDataType, DataType displayDataType, IEnumerable<string> derivedPropertyIds)
        {
            Id = id;
            FormatString = formatString;
            ValueDataType = valueDataType;
            DisplayDataType = displayDataType;
            // Every new definition starts visible. Callers must set IsVisible to false afterwards
            // to hide the column.
            IsVisible = true;
            DerivedPropertyIds = derivedPropertyIds;
        }

        /// <summary>Initializes a new <see cref="PropertyDefinition" /> instance.</summary>
        /// <param name="id">Unique identifier of the property.</param>
        /// <param name="valueDataType">Data type of the property value..</param>
        public PropertyDefinition(string id, DataType valueDataType) : this(id, null, valueDataType, valueDataType, Array.Empty<string>()) { }

        /// <summary>
        /// DerivedPropertyIds must be non-null, because Select throws on null. Setting the property
        /// to null after construction breaks this conversion.
        /// </summary>
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition ToProviderViews()
        {
            // The sequence is enumerated once, at ToArray, so any later changes to the source
            // collection do not reach the host.
            var derivedIds = DerivedPropertyIds.Select(x => new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DerivedPropertyId(x));
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.PropertyDefinition(
                id: Id,
                formatString: FormatString,
                valueDataType: ValueDataType,
                displayDataType: DisplayDataType,
                isVisible: IsVisible,
                derivedPropertyIds: derivedIds.ToArray());
        }

        /// <summary>Gets the unique identifier of the property.</summary>
        /// <value>A string with the property identifier.</value>
        public string Id { get; set; }

        /// <summary>Gets a format string that can be computed after all other derived column properties comprising the format text are known.</summary>
        /// <value>A format string, initialized with the property data values.</value>
        public string FormatString { get; set; }

        /// <summary>Gets the data type of the property value.</summary>
        /// <value>A <see cref="DataType" /> object.</value>
        public DataType ValueDataType { get; set; }

        /// <summary>Gets the data type of how the property value should be displayed to the user.</summary>
        /// <value>The data type to use when displaying the value of this property to the user.</value>
        public DataType DisplayDataType { get; set; }

        /// <summary>Gets a value that indicates whether the property should be displayed as a column.</summary>
        /// <value>true if the property should be displayed as a column to the user; false otherwise.</value>
        public bool IsVisible { get; set; }

        /// <summary>Gets the collection of all property definitions with variables referenced in the format string.</summary>
        /// <value>The global identifiers of 0..N computed properties.</value>
        public IEnumerable<string> DerivedPropertyIds { get; set; }
    }
}
