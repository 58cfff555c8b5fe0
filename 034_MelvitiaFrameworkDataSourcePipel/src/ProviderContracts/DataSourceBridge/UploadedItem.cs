using System;
using System.Collections.Generic;
using System.Linq;

using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Contract for an uploaded item, its destination item and the file path that it was uploaded from.
    /// </summary>
    [Serializable]
    public struct UploadedItem
    {
        /// <summary>
        /// Constructor for UploadedItem.
        /// </summary>
        public UploadedItem(DriveDataSource.ItemContract sourceItem, DriveDataSource.ItemContract destinationItem, KeyValuePair[] properties, FilePath filePath)
            : this()
        {
            this.SourceItem = sourceItem;
            this.DestinationItem = destinationItem;
            // Properties is stored but left out of both equality and hashing.
            this.Properties = properties;
            this.FilePath = filePath;
        }

        /// <summary>
        /// The item we are checking to upload.
        /// </summary>
        public DriveDataSource.ItemContract SourceItem { get; private set; }

        /// <summary>
        /// The folder item we are uploading into. Some providers may replace the extension.
        /// </summary>
        public DriveDataSource.ItemContract DestinationItem { get; private set; }

        /// <summary>
        /// The properties of the uploaded item.
        /// </summary>
        public KeyValuePair[] Properties { get; private set; }

        /// <summary>
        /// The path of the file that was uploaded.
        /// </summary>
        public FilePath FilePath { get; private set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is UploadedItem))
            {
                return false;
            }

            UploadedItem item = (UploadedItem)obj;
            // Object.Equals is used for FilePath so that a null path on either side compares
            // without throwing.
            return this.SourceItem.Equals(item.SourceItem) && this.DestinationItem.Equals(item.DestinationItem) && Object.Equals(this.FilePath, item.FilePath);
        }

        /// <summary>
        /// See <see cref="IEquatable{UploadedItem}.Equals(UploadedItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(UploadedItem item1, UploadedItem item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{UploadedItem}.Equals(UploadedItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(UploadedItem item1, UploadedItem item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // An anonymous type combines the two values into one field-based hash, using
            // SourceItem and FilePath but not DestinationItem.
            return (new { this.SourceItem, this.FilePath }).GetHashCode();
        }
    }
}
