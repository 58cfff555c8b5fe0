/*
 * Defines how items in a data source are identified and described over the contract. ItemId wraps
 * a single string, and Item carries an item's location, name and state flags. Three result
 * wrappers pair an item or an id with a Result and either a permanent id or a workspace path. Each
 * type copies from its vtip counterpart, and ItemId and Item also convert back with ToTip, so
 * items can round-trip between the contract and the internal service.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public sealed class ItemId
    {
        [DataMember]
        public string Data { get; private set; }

        /// <summary>
        /// Wraps a string without the null check that the conversion constructor makes.
        /// </summary>
        internal ItemId(string data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source, so callers that may have no id must
        /// check first, as the result wrappers below do.
        /// </summary>
        public ItemId(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemId source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            this.Data = source.Data;
        }

        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemId ToTip()
        {
            return new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemId(this.Data);
        }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public sealed class Item
    {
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

        /// <summary>
        /// Id is not among the values passed to the vtip constructor. The converted item is built
        /// only from the data source id, the two paths, the name, the container flag, the date and
        /// the two location flags.
        /// </summary>
        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item ToTip()
        {
            return new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item(DataSourceId,
                                                            RelativePath,
                                                            ShellPath,
                                                            Name,
                                                            IsContainer,
                                                            LastModifiedDate,
                                                            IsInCache,
                                                            IsOnServer);
        }

        /// <summary>
        /// Leaves every property at its default, including a null Id.
        /// </summary>
        public Item()
        {
        }

        /// <summary>
        /// Copies each field and wraps source.Id through ItemId's conversion constructor, which
        /// throws if the source item has no id.
        /// </summary>
        public Item(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            this.DataSourceId = source.DataSourceId;
            this.RelativePath = source.RelativePath;
            this.ShellPath = source.ShellPath;
            this.Name = source.Name;
            this.IsContainer = source.IsContainer;
            this.LastModifiedDate = source.LastModifiedDate;
            this.IsInCache = source.IsInCache;
            this.IsOnServer = source.IsOnServer;
            Id = new ItemId(source.Id);
        }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ItemIdWithPermanentId
    {
        public ItemIdWithPermanentId(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemIdWithPermanentId source)
        {
            // The source is read without a check, so a null source raises NullReferenceException.
            // The result is mapped to Result with ToEnum, and a missing id stays null.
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

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ItemWithPermanentId
    {
        public ItemWithPermanentId(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithPermanentId source)
        {
            // As in ItemIdWithPermanentId, a missing item stays null instead of reaching Item's
            // throwing constructor.
            ItemResult = source.ItemResult.ToEnum<Result>();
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

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ItemWithWorkspace
    {
        public ItemWithWorkspace(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithWorkspace source)
        {
            // Has the same shape as ItemWithPermanentId but pairs the item with its workspace path
            // instead of a permanent id.
            ItemResult = source.ItemResult.ToEnum<Result>();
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
