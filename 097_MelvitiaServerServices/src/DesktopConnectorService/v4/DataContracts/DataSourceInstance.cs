/*
 * Describes one data source instance for the v4 contract: its id, type, name, icon, root item,
 * workspace location and capabilities. It is built from a tip DataSourceInstance by converting
 * that instance's root Item and capabilities.
 */
using System;
using System.Runtime.Serialization;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class DataSourceInstance
    {
        public DataSourceInstance(Guid id, string dataSourceType, string name, byte[] icon, Item rootItem, string workspaceLocation)
        {
            Id = id;
            DataSourceType = dataSourceType;
            Name = name;
            Icon = icon;
            Root = rootItem;
            WorkspaceLocation = workspaceLocation;
        }

        /// <summary>
        /// Root is converted only when present and is otherwise left null, because the Item
        /// constructor throws on null.
        /// </summary>
        public DataSourceInstance(tip::DataSourceInstance source) : this(source.Id, source.DataSourceType, source.Name, source.Icon, source.Root != null ? new Item(source.Root) : null, source.WorkspaceLocation)
        {
            // Capabilites is never null after this constructor, because a missing source value
            // becomes a default with Locking false; the public six-argument constructor leaves it
            // null.
            if (source.Capabilites != null)
            {
                this.Capabilites = new DataSourceCapabilites(source.Capabilites);
                return;
            }
            this.Capabilites = new DataSourceCapabilites();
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
