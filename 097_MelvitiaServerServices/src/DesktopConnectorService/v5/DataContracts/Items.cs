/*
 * Defines the item contracts: an opaque string ItemId, an Item with paths, name, source id,
 * timestamp and cache flags, and three result wrappers pairing a converted Result with an item or
 * id and an extra string. Each converting constructor copies from the matching internal type,
 * wrapping nested ids and items in these contracts. ItemId and Item also convert back through
 * ToTip.
 */
using System;
using System.Runtime.Serialization;
using TipItem = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item;
using TipItemId = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemId;
using TipItemIdWithPermanentId = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemIdWithPermanentId;
using TipItemWithPermanentId = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithPermanentId;
using TipItemWithWorkspace = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithWorkspace;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public sealed class ItemId
    {
        /// <summary>
        /// Internal shortcut that wraps a raw string; the public constructor below needs an
        /// internal ItemId and throws ArgumentNullException when it is null.
        /// </summary>
        internal ItemId(string data)
        {
            Data = data;
        }

        public ItemId(TipItemId source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            Data = source.Data;
        }

        /// <summary>
        /// Returns a new internal id around the same string; null Data is passed through unchecked.
        /// </summary>
        public TipItemId ToTip()
        {
            return new TipItemId(Data);
        }

        [DataMember]
        public string Data { get; private set; }
    }

    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public sealed class Item
    {
        public TipItem ToTip()
        {
            return new TipItem(this.DataSourceId, this.RelativePath, this.ShellPath, this.Name, this.IsContainer, this.LastModifiedDate, this.IsInCache, this.IsOnServer);
        }

        /// <summary>
        /// Leaves every member at its default: Id null, DataSourceId Guid.Empty, LastModifiedDate
        /// DateTime.MinValue and the flags false.
        /// </summary>
        public Item()
        {
        }

        public Item(TipItem source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            DataSourceId = source.DataSourceId;
            RelativePath = source.RelativePath;
            ShellPath = source.ShellPath;
            Name = source.Name;
            IsContainer = source.IsContainer;
            LastModifiedDate = source.LastModifiedDate;
            IsInCache = source.IsInCache;
            IsOnServer = source.IsOnServer;
            // Wrapped through ItemId(TipItemId), so a source item without an Id makes this
            // constructor throw ArgumentNullException.
            Id = new ItemId(source.Id);
        }

        [DataMember]
        public ItemId Id { get; internal set; }

        [DataMember]
        public string ShellPath { get; internal set; }

        [DataMember]
        public string RelativePath { get; internal set; }

        [DataMember]
        public Guid DataSourceId { get; internal set; }

        [DataMember]
        public string Name { get; internal set; }

        [DataMember]
        public bool IsContainer { get; internal set; }

        [DataMember]
        public DateTime LastModifiedDate { get; internal set; }

        [DataMember]
        public bool IsInCache { get; internal set; }

        [DataMember]
        public bool IsOnServer { get; internal set; }
    }

    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class ItemIdWithPermanentId
    {
        public ItemIdWithPermanentId(TipItemIdWithPermanentId source)
        {
            // ItemResult is converted with ToEnum; a missing ItemId stays null instead of reaching
            // ItemId's throwing constructor.
            ItemResult = source.ItemResult.ToEnum<Result>();
            ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            PermanentId = source.PermanentId;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }

    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class ItemWithPermanentId
    {
        public ItemWithPermanentId(TipItemWithPermanentId source)
        {
            ItemResult = source.ItemResult.ToEnum<Result>();
            // The null check is needed because Item(TipItem) throws on null; a missing item stays
            // null.
            Item = source.Item != null ? new Item(source.Item) : null;
            PermanentId = source.PermanentId;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }

    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class ItemWithWorkspace
    {
        public ItemWithWorkspace(TipItemWithWorkspace source)
        {
            ItemResult = source.ItemResult.ToEnum<Result>();
            // As above, a missing item stays null; WorkspacePath is copied as is.
            Item = source.Item != null ? new Item(source.Item) : null;
            WorkspacePath = source.WorkspacePath;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }

        [DataMember]
        public string WorkspacePath { get; internal set; }
    }
}
