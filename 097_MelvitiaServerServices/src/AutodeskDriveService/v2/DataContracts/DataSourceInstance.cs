namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a data source instance that can be mounted on the client for the service contract
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class DataSourceInstance
    {
        public DataSourceInstance(Guid id, string dataSourceType, string name, byte[] icon, Item rootItem, string workspaceLocation)
        {
            this.Id = id;
            this.DataSourceType = dataSourceType;
            this.Name = name;
            this.Icon = icon;
            this.Root = rootItem;
            this.WorkspaceLocation = workspaceLocation;
        }

        /// <summary>
        /// Throws NullReferenceException on a null source. A null source root becomes a null Root
        /// rather than throwing.
        /// </summary>
        public DataSourceInstance(vtip.DataSourceInstance source)
            : this(source.Id, source.DataSourceType, source.Name, source.Icon, source.Root != null ? new Item(source.Root) : null, source.WorkspaceLocation)
        {
        }

        /// <summary>
        /// Display name of the data source instance
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Icon that represents the data source instance
        /// </summary>
        [DataMember]
        public byte[] Icon { get; private set; }

        /// <summary>
        /// Provider type the data source uses
        /// </summary>
        [DataMember]
        public string DataSourceType { get; private set; }

        /// <summary>
        /// Unique Id that represents the mount point/data source instance
        /// </summary>
        [DataMember]
        public Guid Id { get; private set; }

        /// <summary>
        /// Root item of the data source instance
        /// </summary>
        [DataMember]
        public Item Root { get; private set; }

        /// <summary>
        /// Workspace folder for this data source, copied as it is from the internal instance.
        /// </summary>
        [DataMember]
        public string WorkspaceLocation { get; private set; }
    }
}
