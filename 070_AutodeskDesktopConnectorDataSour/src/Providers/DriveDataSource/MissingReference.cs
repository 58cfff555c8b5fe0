using System;
using Autodesk.Common.IO;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a reference that could not be resolved by the provider.
    /// </summary>
    public class MissingReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingReference"/> class.
        /// </summary>
        /// <param name="parentItemId">External ID of the parent that contains the reference.</param>
        /// <param name="missingChildPath">The missing child path.</param>
        /// <param name="referenceId">A unique identifier for this reference if it has one, e.g. Inventor Reference Iid.</param>
        public MissingReference(string parentItemId, FilePath missingChildPath, string referenceId)
        {
            ParentItemId = parentItemId;
            MissingChildPath = missingChildPath;
            ReferenceId = referenceId;
        }

        /// <summary>
        /// External ID of the parent that contains the reference.
        /// </summary>
        public string ParentItemId { get; set; }

        /// <summary>
        /// The missing child path.
        /// </summary>
        public FilePath MissingChildPath { get; set; }

        /// <summary>
        /// Reference ID, e.g. The Inventor Reference Iid.
        /// </summary>
        public string ReferenceId { get; set; }

        internal ProviderViews.MissingReference ToProviderViews()
        {
            // MissingChildPath must not be null or this throws.
            return new ProviderViews.MissingReference(ParentItemId, new ProviderViews.FilePath(MissingChildPath.Value), ReferenceId);
        }

        /// <summary>
        /// Same rules as Reference.Equals: a non-MissingReference argument throws, null ids on both
        /// sides count as equal, and the path is ignored.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = (MissingReference)obj;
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

            return this.ReferenceId.Equals(other.ReferenceId, StringComparison.OrdinalIgnoreCase) &&
                this.ParentItemId.Equals(other.ParentItemId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same hash rule as Reference: 0 for null id or empty parent, otherwise the sum of the two
        /// case-insensitive hashes.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ReferenceId == null || string.IsNullOrEmpty(ParentItemId))
            {
                return 0;
            }

            var childHashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(ParentItemId);
            var referenceIdHashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(ReferenceId);
            return childHashCode + referenceIdHashCode;
        }
    }
}
