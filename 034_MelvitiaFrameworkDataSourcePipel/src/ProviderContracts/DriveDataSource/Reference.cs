using System;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// The container used when reporting references.
    /// </summary>
    [Serializable]
    public struct Reference
    {
        /// <summary>
        /// Constructor for Reference.
        /// </summary>
        public Reference(string parentItemId, string childItemId, string referenceId, bool hasPathChanged)
            : this()
        {
            // A reference is a directed link from ParentItemId to ChildItemId, and ReferenceId
            // names it for later lookup.
            this.ParentItemId = parentItemId;
            this.ChildItemId = childItemId;
            this.ReferenceId = referenceId;
            this.HasPathChanged = hasPathChanged;
        }

        /// <summary>
        /// ID of the item owning the reference.
        /// </summary>
        public string ParentItemId { get; set; }

        /// <summary>
        /// ID of the child item
        /// </summary>
        public string ChildItemId { get; set; }

        /// <summary>
        /// ID that can be used later to get the referenced items.
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// Indicates whether the item that the reference points to has changed locations.
        /// </summary>
        public bool HasPathChanged { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Reference))
            {
                return false;
            }

            Reference item = (Reference)obj;
            // The three ids decide equality, HasPathChanged is ignored, and each id must be
            // non-null on this instance.
            return this.ParentItemId.Equals(item.ParentItemId) && this.ChildItemId.Equals(item.ChildItemId) &&
                this.ReferenceId.Equals(item.ReferenceId);
        }

        /// <summary>
        /// See <see cref="IEquatable{Reference}.Equals(Reference)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(Reference item1, Reference item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{Reference}.Equals(Reference)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(Reference item1, Reference item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The three id hashes are summed, so swapping the parent and child ids gives the same
            // hash.
            return this.ParentItemId.GetHashCode() + this.ChildItemId.GetHashCode() + this.ReferenceId.GetHashCode();
        }
    }
}
