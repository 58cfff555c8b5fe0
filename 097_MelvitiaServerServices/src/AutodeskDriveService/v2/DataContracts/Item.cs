namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a Item for the service contract
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    public sealed class Item
    {
        /// <summary>
        /// Id is not passed to the internal Item, so any internal id is rebuilt from the other
        /// fields or left unset.
        /// </summary>
        public vtip.Item ToTip()
        {
            return new vtip.Item(this.DataSourceId, this.RelativePath, this.ShellPath, this.Name, this.IsContainer, this.LastModifiedDate, this.IsInCache, this.IsOnServer);
        }

        public Item()
        {
        }

        /// <summary>
        /// Throws on a null source or a null source.Id, because ItemId rejects null.
        /// </summary>
        public Item(vtip.Item source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            this.DataSourceId = source.DataSourceId;
            this.RelativePath = source.RelativePath;
            this.ShellPath = source.ShellPath;
            this.Name = source.Name;
            this.IsContainer = source.IsContainer;
            this.LastModifiedDate = source.LastModifiedDate;
            this.IsInCache = source.IsInCache;
            this.IsOnServer = source.IsOnServer;
            this.Id = new ItemId(source.Id);
        }

        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        [DataMember]
        public ItemId Id { get; internal set; }

        /// <summary>
        /// Gets the path to the item too be used in shell contexts.  Normally this should start with the data
        /// source type (such as WFConnect or VaultConnect) and the data source instance id.
        /// </summary>
        [DataMember]
        public string ShellPath { get; internal set; }

        /// <summary>
        /// Gets the relative path of item in terms of it's data source.
        /// </summary>
        [DataMember]
        public string RelativePath { get; internal set; }

        /// <summary>
        /// Gets the data source id.
        /// </summary>
        [DataMember]
        public Guid DataSourceId { get; internal set; }

        /// <summary>
        /// Gets the item's name or label as seen by the shell.
        /// </summary>
        [DataMember]
        public string Name { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this is a container, such as a folder or another file.
        /// </summary>
        [DataMember]
        public bool IsContainer { get; internal set; }

        /// <summary>
        /// Gets the local client's last modified date of this item.
        /// </summary>
        [DataMember]
        public DateTime LastModifiedDate { get; internal set; }

        /// <summary>
        /// Gets a value indicating if the actual item local to the client is physically available.
        /// </summary>
        [DataMember]
        public bool IsInCache { get; internal set; }

        /// <summary>
        /// Gets a value indicating if the item's existence has been verified with the Scene Item's server.
        /// </summary>
        [DataMember]
        public bool IsOnServer { get; internal set; }
    }
}
