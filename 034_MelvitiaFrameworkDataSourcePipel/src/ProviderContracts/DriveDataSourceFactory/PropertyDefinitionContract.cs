using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Defines A property associated with a data source or the IDataSourceProvider.
    /// </summary>
    [Serializable]
    public struct PropertyDefinitionContract
    {
        /// <summary>
        /// Constructor requiring all values.
        /// </summary>
        /// <param name="id">The Property ID</param>
        /// <param name="formatString">The C# format string used to conver the other type to a string</param>
        /// <param name="valueDataType">The raw data type of the value</param>
        /// <param name="displayDataType">The display data type, used to indicate the value as a separate type. Common example is you want to display an integer as a size (e.g. In TFS display 1 as 1 KB)</param>
        /// <param name="isVisible">Indicates a visible value</param>
        /// <param name="derivedPropertyIds">The array of dervived property ids</param>
        public PropertyDefinitionContract(string id, string formatString, 
                                          DataType valueDataType, DataType displayDataType, 
                                          bool isVisible, DerivedPropertyId[] derivedPropertyIds)
        {
            // Stores all six values without checking them. derivedPropertyIds may be null.
            this.Id = id;
            this.FormatString = formatString;
            this.ValueDataType = valueDataType;
            this.DisplayDataType = displayDataType;
            this.IsVisible = isVisible;
            this.DerivedPropertyIds = derivedPropertyIds;
        }

        /// <summary>
        /// ID that uniquely identifies the proeprty
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The format to use when displaying the property like "F2" to say floating point with two decimals
        /// For strings this usually isn't needed since we do not change representations, however, when
        /// it is needed the format string is calcualted based on this property + the representation
        /// "{F2}"
        /// </summary>
        public string FormatString { get; set; }

        /// <summary>
        /// The data type of the value
        /// </summary>
        public DataType ValueDataType { get; set; }

        /// <summary>
        /// The display data type, used of the raw value and the display value are different (e.g. 
        /// the raw value is an integer, and the display value is the file size representation).
        /// </summary>
        public DataType DisplayDataType { get; set; }

        /// <summary>
        /// Indicates that the property is visible by DEFAULT.  The user can choose to add/remove
        /// the property as appropriate.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// List of associated derived properties.
        /// </summary>
        public DerivedPropertyId[] DerivedPropertyIds { get; set; }

        #region Equality

        /// <summary>
        /// Definitions are identified by Id alone. Format, data types, visibility and derived ids
        /// are not compared. A null Id throws.
        /// </summary>
        public override bool Equals( object obj )
        {
            if(!( obj is PropertyDefinitionContract ))
                return false;

            PropertyDefinitionContract item = (PropertyDefinitionContract)obj;

            return Id.Equals(item.Id);
        }

        public static bool operator == (PropertyDefinitionContract item1, PropertyDefinitionContract item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator != (PropertyDefinitionContract item1, PropertyDefinitionContract item2)
        {
            return ! item1.Equals(item2);
        }

        /// <summary>
        /// Hashes Id, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
