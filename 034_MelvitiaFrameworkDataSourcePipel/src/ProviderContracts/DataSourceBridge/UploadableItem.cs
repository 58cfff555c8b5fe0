using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Contract for an uploadable item and its destination item
    /// </summary>
    [Serializable]
    public struct UploadableItem
    {
        /// <summary>
        /// The item we are checking to upload.
        /// </summary>
        public DriveDataSource.ItemContract SourceItem { get; set; }

        /// <summary>
        /// The folder item we are uploading into. Some providers may replace the extension.
        /// </summary>
        public DriveDataSource.ItemContract DestinationItem { get; set; }
        /// <summary>
        /// The folder path for the destination.  Typically in slashed relative to workspace format.
        /// </summary>
        public string DestinationRelativePath { get; set; }
        /// <summary>
        /// Constructor for  Uploadable Item.
        /// </summary>
        /// <param name="sourceItem">Source Item contract for the item to be uploaded.</param>
        /// <param name="destinationRelativePath">Destination relative path for the file.</param>
        /// <param name="destinationItem">Parent Item contract to which the new item will be added.</param>
        public UploadableItem(DriveDataSource.ItemContract sourceItem,string destinationRelativePath, DriveDataSource.ItemContract destinationItem)
            : this()
        {
            // The constructor parameter order (source, path, destination) differs from the
            // property order, so positional callers must follow the parameter list.
            this.SourceItem = sourceItem;
            this.DestinationItem = destinationItem;
            this.DestinationRelativePath = destinationRelativePath;
        }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is UploadableItem))
            {
                return false;
            }
            UploadableItem item = (UploadableItem)obj;
            // Equality uses only SourceItem, so DestinationItem and DestinationRelativePath do not
            // distinguish two uploads of the same source.
            return this.SourceItem.Equals(item.SourceItem);
        }

        /// <summary>
        /// See <see cref="IEquatable{UploadableItem}.Equals(UploadableItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(UploadableItem item1, UploadableItem item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{UploadableItem}.Equals(UploadableItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(UploadableItem item1, UploadableItem item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The hash follows Equals in using SourceItem alone.
            return this.SourceItem.GetHashCode();
        }
    }
}
