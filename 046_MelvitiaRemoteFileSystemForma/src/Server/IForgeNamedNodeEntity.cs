namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>A data-management entity with a name.</summary>
internal interface IForgeNamedNodeEntity : IForgeNodeEntity
{
    string Name { get; }
}
