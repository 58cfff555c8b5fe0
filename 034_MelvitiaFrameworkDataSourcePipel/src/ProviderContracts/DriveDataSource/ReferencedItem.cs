using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// A struct that holds information related to a referenced item in the artifact reference engine.
    /// </summary>
    [Serializable]
    public struct ReferencedItem
    {
        /// <summary>
        /// Constructor of ReferencedItem.
        /// </summary>
        public ReferencedItem(ItemContract item, string referenceId, bool hasPathChanged)
            : this()
        {
            // HasPathChanged is stored but takes no part in equality or hashing.
            this.Item = item;
            this.ReferenceId = referenceId;
            this.HasPathChanged = hasPathChanged;
        }

        /// <summary>
        /// The referenced item's item contract.
        /// </summary>
        public ItemContract Item { get; set; }

        /// <summary>
        /// Item ID of the referenced item.
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// Indicates whether the path of the referenced item has changed.
        /// </summary>
        public bool HasPathChanged { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ReferencedItem))
            {
                return false;
            }

            ReferencedItem item = (ReferencedItem)obj;
            // Only Item and ReferenceId decide equality, and ReferenceId must be non-null on this
            // instance.
            return this.Item.Equals(item.Item) &&
                this.ReferenceId.Equals(item.ReferenceId);
        }

        /// <summary>
        /// See <see cref="IEquatable{Reference}.Equals(Reference)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(ReferencedItem item1, ReferencedItem item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{Reference}.Equals(Reference)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(ReferencedItem item1, ReferencedItem item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The hashes of the two compared values are added, matching Equals.
            return this.Item.GetHashCode() + this.ReferenceId.GetHashCode();
        }
    }
}
