namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>A data-management entity with its creation and change.</summary>
internal interface IForgeNodeEntity : IForgeEntity
{
    string CreateUserId { get; }

    DateTimeOffset CreateTime { get; }

    DateTimeOffset LastModifiedTime { get; }

    string? CreateUserName { get; }
}
