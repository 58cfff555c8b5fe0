using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Contract for a non-uploadable item and the item it is being uploaded to
    /// </summary>
    [Serializable]
    public struct SkipUploadItem
    {
        /// <summary>
        /// The item we are checking to upload.
        /// </summary>
        public DriveDataSource.ItemContract SourceItem { get; set; }

        /// <summary>
        /// The folder item we are uploading into. Some providers may replace the extension
        /// </summary>
        public DriveDataSource.ItemContract DestinationItem { get; set; }

        /// <summary>
        /// Consturctor for SkipUploadItem
        /// </summary>
        /// <param name="sourceItem">Item that is skipped</param>
        /// <param name="destinationItem">Intended destination</param>
        public SkipUploadItem(DriveDataSource.ItemContract sourceItem, DriveDataSource.ItemContract destinationItem)
            : this()
        {
            // SourceItem identifies the skip, and DestinationItem is carried along for the caller.
            this.SourceItem = sourceItem;
            this.DestinationItem = destinationItem;
        }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SkipUploadItem))
            {
                return false;
            }

            SkipUploadItem item = (SkipUploadItem)obj;
            // Equality looks at SourceItem only, so two skips of the same source to different
            // destinations count as equal.
            return this.SourceItem.Equals(item.SourceItem);
        }

        /// <summary>
        /// See <see cref="IEquatable{SkipUploadItem}.Equals(SkipUploadItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(SkipUploadItem item1, SkipUploadItem item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{SkipUploadItem}.Equals(SkipUploadItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(SkipUploadItem item1, SkipUploadItem item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The hash also comes from SourceItem alone, matching Equals.
            return this.SourceItem.GetHashCode();
        }
    }
}
