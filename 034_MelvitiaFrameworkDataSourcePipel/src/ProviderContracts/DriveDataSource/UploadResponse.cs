using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Result of an upload: the resulting item, where it came from, and extra version identity
    /// properties. VersionIdentityProperties has a private setter, so it can only be set through
    /// the constructor.
    /// </summary>
    [Serializable]
    public struct UploadResponse
    {
        /// <summary>
        /// Gets the new item resulting from the upload. 
        /// </summary>
        public ItemContract NewItem { get; set; }

        /// <summary>
        /// Represents the source of the uploaded file
        /// </summary>
        public UploadedItemStatus ItemStatus { get; set; }

        ///<summary>
        ///These are opaque properties that you want as part of the version identity for the
        ///item, in addition to those specified in ItemContract.Properties.
        ///However, unlike ItemContract.Properties which the core merges wit the same properties returned from
        ///download, these properties are opafue and should not be ovewritten by opaque properties
        ///returned from download operations in cases where the Ids in common.
        ///</summary>
        public KeyValuePair[] VersionIdentityProperties { get; private set; }

        /// <summary>
        /// Assigns every field as given. A null versionIdentityProperties array is stored as null.
        /// </summary>
        public UploadResponse(
            ItemContract newItem,
            UploadedItemStatus itemStatus,
            KeyValuePair[] versionIdentityProperties )
        {
            NewItem = newItem;
            ItemStatus = itemStatus;
            VersionIdentityProperties = versionIdentityProperties;
        }

        #region Equality

        /// <summary>
        /// Equality reduces to NewItem.Equals, which means the Id of the new item only. ItemStatus
        /// and the version properties are ignored.
        /// </summary>
        public override bool Equals( object obj )
        {
            if(!( obj is UploadResponse ))
                return false;

            UploadResponse item = (UploadResponse)obj;

            return NewItem.Equals(item.NewItem);
        }

        public static bool operator == (UploadResponse item1, UploadResponse item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator != (UploadResponse item1, UploadResponse item2)
        {
            return ! item1.Equals(item2);
        }

        /// <summary>
        /// Hashes through NewItem, so it also depends only on the item Id and throws if Id is null.
        /// </summary>
        public override int GetHashCode()
        {
            return NewItem.GetHashCode();
        }

        #endregion
    }
}
