using System;
using System.Linq;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Contract for result of ShouldUploadItems() call.
    /// </summary>
    [Serializable]
    public struct ShouldUploadItemsResponse
    {
        /// <summary>
        /// Constructor for ShouldUploadItemsResponse.
        /// </summary>
        public ShouldUploadItemsResponse(SkipUploadItem[] itemsToSkip) : this()
        {
            // The array is stored as given, with no copy or null normalisation.
            this.ItemsToSkip = itemsToSkip;
        }

        /// <summary>
        /// The items which will be skipped for this upload attempt.
        /// </summary>
        public SkipUploadItem[] ItemsToSkip { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ShouldUploadItemsResponse))
            {
                return false;
            }
            ShouldUploadItemsResponse item = (ShouldUploadItemsResponse)obj;
            // Items are compared pairwise in order, each by its source item, so the same skips in
            // a different order count as unequal.
            if (this.ItemsToSkip == null || item.ItemsToSkip == null)
            {
                return this.ItemsToSkip == item.ItemsToSkip;
            }
            return this.ItemsToSkip.SequenceEqual(item.ItemsToSkip);
        }

        /// <summary>
        /// See <see cref="IEquatable{LockStatusResponse}.Equals(LockStatusResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(ShouldUploadItemsResponse item1, ShouldUploadItemsResponse item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{LockStatusResponse}.Equals(LockStatusResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(ShouldUploadItemsResponse item1, ShouldUploadItemsResponse item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            return this.ItemsToSkip == null ? 0 : this.ItemsToSkip.Length;
        }
    }
}
