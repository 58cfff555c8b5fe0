/*
 * Describes one connected data source: its id, type, name, icon, root item, workspace location and
 * capabilities. The conversion constructor copies these from a vtip DataSourceInstance and
 * converts the root item and the capabilities into their contract types.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class DataSourceInstance
    {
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

        /// <summary>
        /// Leaves Capabilites null; only the conversion constructor sets it.
        /// </summary>
        public DataSourceInstance(Guid id, string dataSourceType, string name, byte[] icon, Item rootItem, string workspaceLocation)
        {
            this.Id = id;
            this.DataSourceType = dataSourceType;
            this.Name = name;
            this.Icon = icon;
            Root = rootItem;
            this.WorkspaceLocation = workspaceLocation;
        }
        public DataSourceInstance(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataSourceInstance source)
            : this(source.Id,
                    source.DataSourceType,
                    source.Name,
                    source.Icon,
                    source.Root != null ? new Item(source.Root) : null,
                    source.WorkspaceLocation)
        {
            // The root item is converted only when the source has one. Missing capabilities are
            // replaced by a default object with Locking set to false, so an instance converted
            // this way always has a non-null Capabilites.
            if (source.Capabilites != null)
            {
                Capabilites = new DataSourceCapabilites(source.Capabilites);
            } else
            {
                Capabilites = new DataSourceCapabilites();
            }
        }
    }
}
