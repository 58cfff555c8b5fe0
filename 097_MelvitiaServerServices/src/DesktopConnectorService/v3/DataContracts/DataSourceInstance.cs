/*
 * Describes one data source (its id, type, name, icon, root item and workspace location) as a v3
 * contract. It is built either from those values directly or from the internal tip instance.
 */
using System;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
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
    /// The tip root is wrapped in a new Item only when present; a null root stays null, because
    /// Item's constructor throws on null.
    /// </summary>
    public DataSourceInstance(tip.DataSourceInstance source)
        :this(source.Id, source.DataSourceType, source.Name, source.Icon, source.Root != null ? new Item(source.Root) : null, source.WorkspaceLocation)
        { }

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
}

}
