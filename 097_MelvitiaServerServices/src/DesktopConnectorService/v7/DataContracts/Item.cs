/*
 * Represents a file or folder item of a data source in the v7 contract. The constructor copies
 * every field from an internal vtip.Item and converts its id to an ItemId, while ToTip builds a
 * vtip.Item from eight of those values.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public sealed class Item
    {
        /// <summary>
        /// Passes only the data source id, the two paths, the name, the container flag, the
        /// modification date and the cache and server flags. Id and the four Can flags are not part
        /// of this call.
        /// </summary>
        public vtip.Item ToTip()
        {
            return new vtip.Item(
                this.DataSourceId,
                this.RelativePath,
                this.ShellPath,
                this.Name,
                this.IsContainer,
                this.LastModifiedDate,
                this.IsInCache,
                this.IsOnServer);
        }

        public Item(vtip.Item source)
        {
            // Unlike the wrapper contracts, which keep a null item as null, this constructor
            // rejects a null source outright.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.DataSourceId = source.DataSourceId;
            this.RelativePath = source.RelativePath;
            this.ShellPath = source.ShellPath;
            this.Name = source.Name;
            this.IsContainer = source.IsContainer;
            this.LastModifiedDate = source.LastModifiedDate;
            this.IsInCache = source.IsInCache;
            this.IsOnServer = source.IsOnServer;
            // new ItemId throws ArgumentNullException when the source has no id, so a vtip.Item
            // without an id cannot be converted.
            this.Id = new ItemId(source.Id);
            // The four permission flags are copied as they are and are set only through this
            // constructor, since their setters are internal.
            this.CanDelete = source.CanDelete;
            this.CanMove = source.CanMove;
            this.CanRename = source.CanRename;
            this.CanCreate = source.CanCreate;
        }

        [DataMember]
        public ItemId Id { get; internal set; }

        [DataMember]
        public string ShellPath { get; internal set; }

        /// <summary>
        /// Relative path (in the data source) of the item.
        /// </summary>
        [DataMember]
        public string RelativePath { get; internal set; }

        /// <summary>
        /// Gets the unique guid of the data source that provided this item.
        /// </summary>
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

        [DataMember]
        public bool CanDelete { get; internal set; }

        [DataMember]
        public bool CanMove { get; internal set; }

        [DataMember]
        public bool CanRename { get; internal set; }

        [DataMember]
        public bool CanCreate { get; internal set; }
    }
}
