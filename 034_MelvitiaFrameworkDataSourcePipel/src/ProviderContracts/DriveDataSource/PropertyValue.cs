using System;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Holds information about a property value, which is simply a value and the Id of the associated property definition.
    /// For some more context: Some file systems have concept of "friendly values," meaning that representations for underlying values can change on demand.
    /// e.g. in TFS we can return the GUID of an author, but we provide a display value of AuthorString() so that the end user gets a nicer representation of the author alias.
    /// This concept should not be used for displaying one logical value in different ways.  Only for "I want to put an integer in the value.
    /// If an integer can represent an author Guid, or a file size, but I want to display those as my choice of string that has nothing to do with the actual value being stored.
    /// </summary>
    [Serializable]
    public struct PropertyValue
    {
        /// <summary>
        /// The id of the item associated with the property value.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// The id of the property definition associated with the property value.
        /// </summary>
        public string PropertyDefinitionId { get; set; }

        /// <summary>
        /// The value of the associated property definition for the associated item.  This should be the true representation of a value, and should not be bound to textualization rules, StringReganization, etc.
        /// Even if there is no default textualization for a given underlying type by default, there is a single canonical representation you can always retreive via .ToString()
        /// </summary>
        public Object Value { get; set; }

        /// <summary>
        /// "Friendly Value" used to display.  Should only be present if this differs from the Value field
        /// </summary>
        public Object DisplayValue { get; set; }

        /// <summary>
        /// Stores the value and display value without checking them. The comment on DisplayValue
        /// says it should be left null unless it differs from Value.
        /// </summary>
        public PropertyValue(
            string itemId, 
            string propertyDefinitionId, 
            Object value, 
            Object displayValue)
            : this()
        {
            this.ItemId = itemId;
            this.PropertyDefinitionId = propertyDefinitionId;
            this.Value = value;
            this.DisplayValue = displayValue;
        }

        #region Equality

        /// <summary>
        /// Determines if this instance of the PropertyValue is equal to another object
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>true if the object is the same, otherwise false.</returns>
        public override bool Equals(Object obj)
        {
            // Returns false for any object that is not a PropertyValue, including null.
            if (!(obj is PropertyValue))
                return false;

            PropertyValue value = (PropertyValue)obj;

            // Identity is the pair of item id and property definition id. Value and DisplayValue
            // are not compared, so two readings of the same property count as equal even when
            // their values differ. Both ids must be non-null.
            return ItemId.Equals(value.ItemId) && PropertyDefinitionId.Equals(value.PropertyDefinitionId);
        }

        /// <summary>
        /// Determines if two PropertyValues , <paramref name="item1"/>, <paramref name="item2"/>, are the same.
        /// </summary>
        /// <param name="item1">The first PropertyValue.</param>
        /// <param name="item2">The second PropertyValue.</param>
        /// <returns>true is both specifications are the same, otherwise false.</returns>
        public static bool operator == (PropertyValue item1, PropertyValue item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// DetermineS if two PropertyValues , <paramref name="item1"/>, <paramref name="item2"/>, are not the same.
        /// </summary>
        /// <param name="item1">The first PropertyValue.</param>
        /// <param name="item2">The second PropertyValue.</param>
        /// <returns>true is both specifications are not the same, otherwise false.</returns>
        public static bool operator != (PropertyValue item1, PropertyValue item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>the hash code</returns>
        public override int GetHashCode()
        {
            // Sums the two id hashes, consistent with Equals. Because addition is symmetric,
            // swapping the two ids gives the same hash, which is allowed for a hash code.
            // Unchecked addition may wrap and is harmless.
            return ItemId.GetHashCode() + PropertyDefinitionId.GetHashCode();
        }

        #endregion
    }
}
