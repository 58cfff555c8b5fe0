namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>Any data-management entity.</summary>
internal interface IForgeEntity
{
    string Id { get; }
}
