/*
 * Presents a data source instance over the v7 contract. It is built either from raw values or by
 * copying an internal vtip.DataSourceInstance, whose root item and capabilities are converted into
 * their v7 forms.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    /// <summary>
    /// Client side model for a Data Source Instance.
    /// Backwards compatible with DataSource obtained by GetDataSourceInstance in DataSourceApplication interface.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class DataSourceInstance
    {
        /// <summary>
        /// Constructs an instance of the data source for WS.
        /// </summary>
        public DataSourceInstance(Guid id, string dataSourceType, string name, byte[] icon, Item rootItem, string workspaceLocation)
        {
            this.Id = id;
            this.DataSourceType = dataSourceType;
            this.Name = name;
            this.Icon = icon;
            this.Root = rootItem;
            this.WorkspaceLocation = workspaceLocation;
            // Capabilities start all false, with no locking and no SmartSync, so this property is
            // never null after either constructor runs.
            this.Capabilites = new DataSourceCapabilites();
        }

        /// <summary>
        /// The root is converted with new Item(source.Root), which throws ArgumentNullException
        /// when the source has no root. A null source fails with NullReferenceException while the
        /// chained arguments are read.
        /// </summary>
        public DataSourceInstance(vtip.DataSourceInstance source)
        : this(source.Id, source.DataSourceType, source.Name, source.Icon, new Item(source.Root), source.WorkspaceLocation)
        {
            // When the source reports no capabilities, the all-false default from the chained
            // constructor stays.
            if (source.Capabilites != null)
            {
                this.Capabilites = new DataSourceCapabilites(source.Capabilites);
            }
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public byte[] Icon { get; private set; }

        [DataMember]
        public string DataSourceType { get; private set; }

        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public Item Root { get; private set; }

        [DataMember]
        public string WorkspaceLocation { get; private set; }

        [DataMember]
        public DataSourceCapabilites Capabilites { get; private set; }
    }
}
