using System;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a reference to an <see cref="Item"/> resolved by the provider.
    /// </summary>
    public class Reference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Reference"/> class.
        /// </summary>
        /// <param name="parentItemId">External ID of the parent that contains the reference.</param>
        /// <param name="childItemId">External ID of the child that resolved the reference.</param>
        /// <param name="referenceId">A unique identifier for this reference if it has one, e.g. Inventor Reference Iid.</param>
        /// <param name="hasPathChanged">If path of the reference has been updated by this provider.</param>
        public Reference(string parentItemId, string childItemId, string referenceId, bool hasPathChanged)
        {
            ParentItemId = parentItemId;
            ChildItemId = childItemId;
            ReferenceId = referenceId;
            HasPathChanged = hasPathChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reference"/> class.
        /// </summary>
        /// <param name="parentItemId">External ID of the parent that contains the reference.</param>
        /// <param name="childItemId">External ID of the child that resolved the reference.</param>
        /// <param name="referenceId">A unique identifier for this reference if it has one, e.g. Inventor Reference Iid.</param>
        public Reference(string parentItemId, string childItemId, string referenceId) : this(parentItemId, childItemId, referenceId, false)
        {
        }
        /// <summary>
        /// External ID of the parent that contains the reference.
        /// </summary>
        public string ParentItemId { get; set; }

        /// <summary>
        /// External ID of the child that resolved the reference.
        /// </summary>
        public string ChildItemId { get; set; }

        /// <summary>
        /// Reference ID, e.g. The Inventor Reference Iid.
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// If path of the reference has been updated by this provider.
        /// </summary>
        public bool HasPathChanged { get; set; }

        /// <summary>
        /// Field order matches the constructor: parent, child, reference id, path-changed flag.
        /// </summary>
        internal ProviderViews.Reference ToProviderViews()
        {
            return new ProviderViews.Reference(ParentItemId, ChildItemId, ReferenceId, HasPathChanged);
        }

        /// <summary>
        /// Throws InvalidCastException for a non-Reference argument. Two references with null
        /// ReferenceId are always equal, whatever their parents.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = (Reference)obj;
            if (other == null)
            {
                return false;
            }

            if (other.ReferenceId == null && ReferenceId == null)
            {
                return true;
            }

            if (other.ReferenceId == null || ReferenceId == null)
            {
                return false;
            }

            // Compares reference id and parent only, both ignoring case; ChildItemId and
            // HasPathChanged take no part. A null ParentItemId on this instance throws here.
            return this.ReferenceId.Equals(other.ReferenceId, StringComparison.OrdinalIgnoreCase) &&
                this.ParentItemId.Equals(other.ParentItemId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns 0 whenever the id is null or the parent is empty, matching the null-id case of
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ReferenceId == null || string.IsNullOrEmpty(ParentItemId))
            {
                return 0;
            }

            // Uses case-insensitive string hashes to match Equals. Summing two hashes can overflow;
            // unchecked int arithmetic wraps.
            var childHashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(ParentItemId);
            var referenceIdHashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(ReferenceId);
            return childHashCode + referenceIdHashCode;
        }
    }
}
