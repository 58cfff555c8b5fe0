/*
 * Describes one data source instance (id, type, name, icon, root item, workspace location and
 * capabilities) for callers of the service. The conversion constructor chains to the field
 * constructor, wrapping the root item only when present. It then builds DataSourceCapabilites,
 * which holds just the Locking flag.
 */
using System;
using System.Runtime.Serialization;
using TipDataSourceInstance = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataSourceInstance;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class DataSourceInstance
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
        /// A null Root stays null here, since Item(TipItem) throws on null.
        /// </summary>
        public DataSourceInstance(TipDataSourceInstance source)
            : this(source.Id, source.DataSourceType,
                   source.Name, source.Icon, source.Root != null ? new Item(source.Root) : null, source.WorkspaceLocation)
        {
            // After this constructor Capabilites is never null: a missing source value becomes
            // Locking false. The six-argument constructor alone leaves it null.
            if(source.Capabilites != null)
            {
                Capabilites = new DataSourceCapabilites(source.Capabilites);
            }
            else
            {
                Capabilites = new DataSourceCapabilites();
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

    /// <summary>
    /// Public type with internal constructors, so only this assembly creates instances directly.
    /// </summary>
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public sealed class DataSourceCapabilites
    {
        /// <summary>
        /// Expects a non-null argument; the DataSourceInstance conversion checks for null before
        /// calling.
        /// </summary>
        internal DataSourceCapabilites(Core.Service.DesktopConnectorService.vtip.DataSourceCapabilites capabilites)
        {
            Locking = capabilites.Locking;
        }

        internal DataSourceCapabilites()
        {
            Locking = false;
        }

        [DataMember]
        public bool Locking { get; private set; }
    }
}
