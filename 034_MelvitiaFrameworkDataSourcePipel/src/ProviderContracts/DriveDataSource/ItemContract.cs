using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;

using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Describes one stored file or folder as passed between host and provider. Equality and
    /// hashing use Id only, so two values with the same Id but different names, paths or flags
    /// compare equal. Id must not be null, or Equals and GetHashCode throw NullReferenceException.
    /// </summary>
    [Serializable]
    public struct ItemContract
    {
        /// <summary>
        /// The display name of the item
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Tooltip to display for the item
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        ///  Indicates if an item is a container/folder
        /// </summary>
        public bool IsContainer { get; set; }

        /// <summary>
        ///  Gets the relative path of the require item.
        ///  Root is determined as wth object location
        ///  such as SP://Library1/SubFolder/File123.doc  where
        ///  SP:// is provided as the RootPath in the initialization data
        /// </summary>
        public RelativePath RelativePath { get; set; }

        /// <summary>
        ///  Gets the ID of the require item.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets the Icon to use for the require item.
        /// </summary>
        public IconFile IconFile { get; set; }

        /// <summary>
        /// The last modified date of the item
        /// </summary>
        public DateTime LastModifiedTime { get; set; }

        /// <summary>
        /// The Create Date of the item
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Determines if the item can be linked to. 
        /// True indicates that Melvitia will try to open the file from a URL.
        /// </summary>
        public bool IsAddressable { get; set; }

        /// <summary>
        /// Determines if the items can be downloaded.
        /// when this is false the file open/download methods will be 
        /// deemed as invalid commands by Melvitia Workspace.
        /// </summary>
        public bool IsDownloadable { get; set; }

        /// <summary>
        /// Determines if the item can be renamed.
        /// </summary>
        public bool CanRename { get; set; }

        /// <summary>
        /// Determines if the item can be moved.
        /// </summary>
        public bool CanMove { get; set; }

        /// <summary>
        /// Determines if the item can be deleted.
        /// </summary>
        public bool CanDelete { get; set; }

        /// <summary>
        /// Determines if the item a new file or folder can created.
        /// </summary>
        public bool CanCreate { get; set; }

        /// <summary>
        /// Gets the extra set of opaque properties
        /// that the provider would like to store with the item in cache
        /// 
        /// For example, the provider may have a 
        /// LockedBy property that it would like to store with the
        /// item. These properties will be returned in the Properties collections in 
        /// the property definitions (and associated values) if specified
        /// </summary>
        public KeyValuePair[] State { get; set; }

        /// <summary>
        /// These are opaque properties that the core will store 
        /// with the item's version and/or use in the construct of a version tree.
        /// For example, this could be the SharePoint Version. The core will persist these
        /// values in a version tree if so constructed.
        /// </summary>
        public KeyValuePair[] Properties { get; set; }

        /// <summary>
        /// Assigns every field as given. Nothing is validated, so null strings and null State or
        /// Properties arrays are stored as they are.
        /// </summary>
        public ItemContract(
            string id,
            string name,
            string toolTip,
            RelativePath relativePath,
            DateTime lastModifiedTime,
            DateTime createTime,
            bool isContainer,
            bool isAddressable,
            bool isDownloadable,
            bool canRename,
            bool canDelete,
            bool canMove,
            bool canCreate,
            IconFile iconFile,
            KeyValuePair[] state,
            KeyValuePair[] properties)
            : this()
        {
            this.Name = name;
            this.ToolTip = toolTip;
            this.IsContainer = isContainer;
            this.RelativePath = relativePath;
            this.LastModifiedTime = lastModifiedTime;
            this.CreateTime = createTime;
            this.Id = id;
            this.State = state;
            this.Properties = properties;
            this.IsAddressable = isAddressable;
            this.IsDownloadable = isDownloadable;
            this.CanRename = canRename;
            this.CanDelete = canDelete;
            this.CanMove = canMove;
            this.CanCreate = canCreate;
            this.IconFile = iconFile;
        }

        #region Equality

        /// <summary>
        /// Only Id is compared, so two snapshots of the same item taken at different modified times
        /// count as the same item. A boxed value of any other type returns false.
        /// </summary>
        public override bool Equals( object obj )
        {
            if(!( obj is ItemContract ))
                return false;

            ItemContract item = (ItemContract)obj;

            return Id.Equals(item.Id);
        }

        /// <summary>
        /// Defers to Equals, so == has the same Id-only meaning and the same null-Id failure.
        /// </summary>
        public static bool operator == (ItemContract item1, ItemContract item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator != (ItemContract item1, ItemContract item2)
        {
            return ! item1.Equals(item2);
        }

        /// <summary>
        /// Hashes Id alone, which matches Equals, so items can serve as dictionary keys by
        /// identity. A null Id throws.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
