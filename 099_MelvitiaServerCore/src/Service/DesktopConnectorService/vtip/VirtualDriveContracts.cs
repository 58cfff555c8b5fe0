/*
 * Defines how items are identified and described on the wire. ItemId wraps one string, the
 * serialized MelvitiaId, and every conversion back deserializes that string; equality for
 * collections compares those strings. Item computes its Id from the data source GUID and the
 * relative path when it is constructed. Its shorter constructors chain into longer ones and leave
 * the extra capability fields at their defaults. Only DataMember properties go over the contract,
 * so Item's create date, addressability, download flag, properties, icon and tooltip are not
 * carried by it.
 */
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    /// <summary>
    /// Wire identity of an item: the serialized MelvitiaId string is the only data member, so the
    /// shape of that string is the contract with clients.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public sealed class ItemId
    {
        /// <summary>
        /// Value equality on Data using an invariant-culture comparison, with the hash taken from
        /// the string; both methods read Data directly, so arguments must not be null.
        /// </summary>
        private class ValueComparer : IEqualityComparer<ItemId>
        {
            public bool Equals(ItemId itemId1, ItemId itemId2) =>
                String.Equals(itemId1.Data, itemId2.Data, StringComparison.InvariantCulture);

            public int GetHashCode(ItemId itemId) => itemId.Data.GetHashCode();
        }

        public static class Comparer
        {
            /// <summary>
            /// A single shared instance for dictionaries and sets keyed by ItemId; ItemId does not
            /// override Equals, so without this comparer two ids compare by reference.
            /// </summary>
            public static IEqualityComparer<ItemId> ValueComparer { get; } = new ItemId.ValueComparer();
        }

        /// <summary>
        /// Built from a default CoreItem with empty GUIDs allowed; ToMelvitiaId on this value uses the
        /// default that rejects empty GUIDs.
        /// </summary>
        internal static ItemId Empty { get; } = new ItemId(new CoreItem(), allowEmptyGuid: true);

        /// <summary>
        /// Entry point for client-supplied data; only null is rejected, and the string's format is
        /// not checked here.
        /// </summary>
        public ItemId(string data)
        {
            Check.IsNotNull(data, nameof(data));
            Data = data;
        }

        /// <summary>
        /// Stores only the serialized form; the MelvitiaId is rebuilt on every ToMelvitiaId call.
        /// </summary>
        internal ItemId(MelvitiaId melvitiaId) : this(data: melvitiaId.Serialize()) { }

        private ItemId(
            CoreItem item,
            bool allowEmptyGuid) : this(MelvitiaId.CreateAllowingEmptyGuid(item, allowEmptyGuid)) { }

        /// <summary>
        /// The normal path from a CoreItem, where empty GUIDs are not allowed.
        /// </summary>
        internal ItemId(CoreItem item) : this(item, allowEmptyGuid: false) { }

        /// <summary>
        /// Empty GUIDs are rejected unless asked for, so ToMelvitiaId on Empty or similar ids depends
        /// on that check.
        /// </summary>
        internal MelvitiaId ToMelvitiaIdAllowingEmptyGuid(bool allowEmptyGuid = false) => 
            MelvitiaId.DeserializeAllowingEmptyGuid(Data, allowEmptyGuid);

        public MelvitiaId ToMelvitiaId() => ToMelvitiaIdAllowingEmptyGuid();

        /// <summary>
        /// The private setter lets the data contract serializer fill the value when a message is
        /// received.
        /// </summary>
        [DataMember]
        public string Data { get; private set; }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public sealed class Item
    {
        /// <summary>
        /// Short form: the tooltip is null, all capability flags are false, CreateDate has its
        /// default value, and Properties and Icon are null.
        /// </summary>
        public Item(
            Guid dataSourceId,
            string relativePath,
            string shellPath,
            string name,
            bool isContainer,
            DateTime lastModifiedDate,
            bool isInCache,
            bool isOnServer) : this(
                dataSourceId,
                relativePath,
                shellPath,
                name,
                tooltip: null,
                isContainer,
                lastModifiedDate,
                isInCache,
                isOnServer) { }

        public Item(
            Guid dataSourceId,
            string relativePath,
            string shellPath,
            string name,
            string tooltip,
            bool isContainer,
            DateTime lastModifiedDate,
            bool isInCache,
            bool isOnServer)
        {
            DataSourceId = dataSourceId;
            RelativePath = relativePath;
            ShellPath = shellPath;
            Name = name;
            Tooltip = tooltip;
            IsContainer = isContainer;
            LastModifiedDate = lastModifiedDate;
            // Id depends only on dataSourceId and relativePath, so ShellPath, Name and the other
            // values play no part in it.
            Id = new ItemId(new MelvitiaId(dataSourceId, relativePath));
            IsOnServer = isOnServer;
            IsInCache = isInCache;
        }

        public Item(
            Guid dataSourceId,
            string relativePath,
            string shellPath,
            string name,
            bool isContainer,
            DateTime lastModifiedDate,
            DateTime createDate,
            bool isAddressable,
            bool canDelete,
            bool canMove,
            bool canRename,
            bool canCreate,
            bool isDownloadable,
            bool isInCache,
            bool isOnServer,
            IEnumerable<ItemProperty> properties,
            ItemIcon icon) : this(
                dataSourceId,
                relativePath,
                shellPath,
                name,
                tooltip: null,
                isContainer,
                lastModifiedDate,
                createDate,
                isAddressable,
                canDelete,
                canMove,
                canRename,
                canCreate,
                isDownloadable,
                isInCache,
                isOnServer,
                properties,
                icon) { }

        public Item(
            Guid dataSourceId,
            string relativePath,
            string shellPath,
            string name,
            string tooltip,
            bool isContainer,
            DateTime lastModifiedDate,
            DateTime createDate,
            bool isAddressable,
            bool canDelete,
            bool canMove,
            bool canRename,
            bool canCreate,
            bool isDownloadable,
            bool isInCache,
            bool isOnServer,
            IEnumerable<ItemProperty> properties,
            ItemIcon icon) : this(
                dataSourceId,
                relativePath,
                shellPath,
                name,
                tooltip,
                isContainer,
                lastModifiedDate,
                isInCache,
                isOnServer)
        {
            // Sets the extra fields after the chained constructor has set the basic ones and Id.
            CreateDate = createDate;
            IsAddressable = isAddressable;
            CanDelete = canDelete;
            CanRename = canRename;
            CanMove = canMove;
            CanCreate = canCreate;
            IsDownloadable = isDownloadable;
            Properties = properties;
            Icon = icon;
        }

        /// <summary>
        /// Computed in the constructor rather than passed in.
        /// </summary>
        [DataMember]
        public ItemId Id { get; private set; }

        [DataMember]
        public string ShellPath { get; private set; }

        [DataMember]
        public string RelativePath { get; private set; }

        [DataMember]
        public Guid DataSourceId { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public bool IsContainer { get; private set; }

        [DataMember]
        public DateTime LastModifiedDate { get; private set; }

        [DataMember]
        public bool IsInCache { get; private set; }

        [DataMember]
        public bool IsOnServer { get; private set; }

        [DataMember]
        public bool CanDelete { get; private set; }

        [DataMember]
        public bool CanMove { get; private set; }

        [DataMember]
        public bool CanRename { get; private set; }

        [DataMember]
        public bool CanCreate { get; private set; }

        public DateTime CreateDate { get; }

        public bool IsAddressable { get; }

        public bool IsDownloadable { get; }

        public IEnumerable<ItemProperty> Properties { get; }

        public ItemIcon Icon { get; }

        public string Tooltip { get; }
    }

    public sealed class ItemProperty
    {
        public ItemProperty(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }
    }

    public sealed class ItemIcon
    {
        public ItemIcon(string fullPath, int index)
        {
            FullPath = fullPath;
            Index = index;
        }

        public string FullPath { get; }

        public int Index { get; }
    }

    /// <summary>
    /// ThumbnailSize is not validated, so zero or negative values are stored as sent.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class PropertySettings
    {
        #region Icon properties

        [DataMember]
        public int ThumbnailSize { get; set; }
        #endregion
    }
}
