using System;
using System.Runtime.Serialization;
using SysPath = System.IO.Path;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// An ItemId is an opaque value whose details should always be assumed unknown to a contract consumer.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
public sealed class ItemId
{
    /// <summary>
    /// Internal so that outside callers can only build ids from an internal ItemId and cannot write
    /// the opaque data themselves.
    /// </summary>
    internal ItemId(string data) => Data = data;

    public ItemId(vtip.ItemId source)
    {
        // Callers that may hold a null id must test for it first, as the wrapper classes below do.
        if (source == null)
            throw new ArgumentNullException(paramName: nameof(source));

        Data = source.Data;
    }

    public vtip.ItemId ToTip() => new vtip.ItemId(Data);

    /// <summary>
    /// Contents of id are implementation-dependent.
    /// </summary>
    [DataMember]
    public string Data { get; private set; }
}

/// <summary>
/// An Item represents a fso or container representation in the providerspace.
///
/// Item terminology is unclear, as it may be a container or file.
/// </summary> 
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
public sealed class Item
{
    /// <summary>
    /// Id is not passed on, so the internal item built here carries no id from this contract.
    /// </summary>
    public vtip.Item ToTip() => new vtip.Item(
        dataSourceId: DataSourceId,
        relativePath: RelativePath,  
        shellPath: ShellPath, 
        name: Name, 
        isContainer: IsContainer, 
        lastModifiedDate: LastModifiedDate, 
        isInCache: IsInCache, 
        isOnServer: IsOnServer);

    /// <summary>
    /// Parameterless constructor required by WCF serializer.
    /// </summary>
    public Item() { }

    public Item(vtip.Item source)
    {
        if (source == null)
            throw new ArgumentNullException(paramName: nameof(source));

        DataSourceId = source.DataSourceId;
        RelativePath = source.RelativePath;
        ShellPath = source.ShellPath;
        Name = source.Name;
        IsContainer = source.IsContainer;
        LastModifiedDate = source.LastModifiedDate;
        IsInCache = source.IsInCache;
        IsOnServer = source.IsOnServer;

        // Throws ArgumentNullException when the source has no Id, so every converted Item always
        // has an Id.
        Id = new ItemId(source.Id); 
    }
    [DataMember]
    public ItemId Id { get; internal set; }
    [DataMember]
    public string ShellPath { get; internal set; }
    /// <summary>
    /// Compute the absolute file system path of the item by joining the workspace's root path and the 
    /// item's relative path value.
    /// </summary>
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

[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class ItemIdWithPermanentId
{
    /// <summary>
    /// Unlike ItemId, a null source is not checked here and throws NullReferenceException; a null
    /// inner ItemId is kept as null.
    /// </summary>
    public ItemIdWithPermanentId(vtip.ItemIdWithPermanentId source)
    {
        ItemResult = source.ItemResult.ToEnum<Result>();
        ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
        PermanentId = source.PermanentId;
    }

    [DataMember]
    public Result ItemResult { get; internal set; }

    /// <summary>
    /// Transient identified of connector-managed item.
    /// </summary>
    [DataMember]
    public ItemId ItemId { get; internal set; }

    [DataMember]
    public string PermanentId { get; internal set; }
}

[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class ItemWithPermanentId
{
    /// <summary>
    /// A null source throws NullReferenceException; a null inner Item is kept as null instead of
    /// throwing.
    /// </summary>
    public ItemWithPermanentId(vtip.ItemWithPermanentId source)
    {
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

[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class ItemWithWorkspace
{
    /// <summary>
    /// A null source throws NullReferenceException; a null inner Item is kept as null.
    /// </summary>
    public ItemWithWorkspace(vtip.ItemWithWorkspace source)
    {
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
