using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents an Item in the drive namespace that can either be a file or folder.
    /// </summary>
    [DebuggerDisplay("{" + nameof(RelativePath) + "}")]
    public class Item
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        /// <param name="id">The name of the item.</param>
        /// <param name="name">The name of the item</param>
        /// <param name="relativePath">The relative path of the item.</param>
        /// <param name="lastModifiedTime">The last modified time of the item in UTC.</param>
        /// <param name="createTime">The creation time of the item in UTC.</param>
        /// <param name="isFolder">A value indicating whether the item represents a folder.</param>
        public Item(string id, string name, RelativePath relativePath, DateTime lastModifiedTime, DateTime createTime, bool isFolder)
        {
            Id = id;
            Name = name;
            RelativePath = relativePath;
            LastModifiedTime = lastModifiedTime;
            CreateTime = createTime;
            IsFolder = isFolder;

            // Defaults grant every capability; a provider must turn off whatever its item does not
            // allow.
            IsAlreadyInWorkspace = false;
            IsAddressable = true;
            IsDownloadable = true;
            CanRename = true;
            CanDelete = true;
            CanMove = true;
            CanCreate = true;

            // Empty, non-null sequences so a fresh item never yields null State or Properties.
            IconFile = IconFile.UseSystem();
            State = Enumerable.Empty<StringProperty>();
            Properties = Enumerable.Empty<StringProperty>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        /// <param name="item">The source item to use for creating a copy of the item.</param>
        public Item(Item item) : this(item.Id, item.Name, item.RelativePath, item.LastModifiedTime, item.CreateTime, item.IsFolder)
        {
            IsAlreadyInWorkspace = item.IsAlreadyInWorkspace;
            IsAddressable = item.IsAddressable;
            IsDownloadable = item.IsDownloadable;
            CanRename = item.CanRename;
            CanDelete = item.CanDelete;
            CanMove = item.CanMove;
            CanCreate = item.CanCreate;
            IconFile = item.IconFile;
            // New lists so changing the copy's state or properties leaves the source untouched; a
            // null source sequence becomes an empty list.
            State = new List<StringProperty>(item.State ?? Enumerable.Empty<StringProperty>());
            Properties = new List<StringProperty>(item.Properties ?? Enumerable.Empty<StringProperty>());
            ToolTip = item.ToolTip;
        }

        /// <summary>
        /// Conversion from the host format; IsAlreadyInWorkspace is always reset to false and is
        /// not read from the host item.
        /// </summary>
        internal Item(ProviderViews.Item item)
        {
            Id = item.Id;
            Name = item.Name;
            ToolTip = item.ToolTip;
            RelativePath = new RelativePath((string)item.RelativePath);
            LastModifiedTime = item.LastModifiedTime;
            CreateTime = item.CreateTime;
            IsFolder = item.IsContainer;
            IsAlreadyInWorkspace = false;
            IsAddressable = item.IsAddressable;
            IsDownloadable = item.IsDownloadable;
            CanRename = item.CanRename;
            CanDelete = item.CanDelete;
            CanMove = item.CanMove;
            CanCreate = item.CanCreate;
            IconFile = new IconFile(item.IconFile);
            // Unlike the public constructors, a null host collection gives a null State or
            // Properties here, so readers must allow for null.
            State = item.State?.Select(s => new StringProperty(s.Key, s.Value)).ToArray();
            Properties = item.Properties?.Select(s => new StringProperty(s.Key, s.Value)).ToArray();
        }

        /// <summary>
        /// Gets the name of the file or folder represented by the <see cref="Item"/>.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the name of the file or folder represented by the <see cref="Item"/> in a tooltip format that can be displayed to the user.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Item"/> represents a folder.
        /// </summary>
        public bool IsFolder { get; set; }

        /// <summary>
        /// The relative path of the item, relative to the root item of the drive namespace.
        /// </summary>
        public RelativePath RelativePath { get; set; }

        /// <summary>
        /// The ID of the item used to uniquely identify it within a namespace.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The path to an icon file to represent the item.
        /// </summary>
        public IconFile IconFile { get; set; }

        /// <summary>
        /// The last modified time of the item in universal coordinated time (UTC).
        /// </summary>
        public DateTime LastModifiedTime { get; set; }

        /// <summary>
        /// The creation time of the item in universal coordinated time (UTC).
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// A value indicating whether the item is addressable using its relative path (true) or its ID (false).
        /// </summary>
        public bool IsAddressable { get; set; }

        /// <summary>
        /// A value indicating whether the item is already in the working directory
        /// </summary>
        internal bool IsAlreadyInWorkspace { get; set; }

        /// <summary>
        /// A value indicating whether the item can be downloaded to the local computer.
        /// </summary>
        public bool IsDownloadable { get; set; }

        /// <summary>
        /// A value indicating whether the item can be renamed.
        /// </summary>
        public bool CanRename { get; set; }

        /// <summary>
        /// A value indicating whether the item can be moved.
        /// </summary>
        public bool CanMove { get; set; }

        /// <summary>
        /// A value indicating whether the item can be deleted.
        /// </summary>
        public bool CanDelete { get; set; }

        /// <summary>
        /// A value indicating whether this item parent can create, rename and delete items (folders and files)
        /// inside the folder.
        /// </summary>
        public bool CanCreate { get; set; }

        /// <summary>
        /// The list of state properties of the item. State properties can be shown in columns in the Sync workspace. 
        /// </summary>
        public IEnumerable<StringProperty> State { get; set; }

        /// <summary>
        /// The list of properties of the item.
        /// </summary>
        public IEnumerable<StringProperty> Properties { get; set; }

        /// <summary>
        /// Gets the value of a state property with the specified key.
        /// </summary>
        /// <param name="stateKey">The state property key.</param>
        /// <returns>The value of the state property with the specified key; or null if there is no such property.</returns>
        public string GetSingleStateValue(string stateKey)
        {
            // Key match ignores case. SingleOrDefault throws if two state entries share a key in
            // any casing, so keys must be unique per item.
            var kvp = State?.SingleOrDefault(s => s.Name.Equals(stateKey, StringComparison.OrdinalIgnoreCase));
            return kvp?.Value;
        }

        /// <summary>
        /// RelativePath and IconFile must be non-null here or this throws; null State and
        /// Properties are passed on as null.
        /// </summary>
        internal ProviderViews.Item ToProviderViews()
        {
            return new ProviderViews.Item(Id, Name, ToolTip, RelativePath.Value, LastModifiedTime, CreateTime, IsFolder, IsAddressable, IsDownloadable,
                                          CanRename, CanDelete, CanMove, CanCreate, IconFile.ToProviderView(), State?.ToProviderViews(), Properties?.ToProviderViews());
        }
    }
}
