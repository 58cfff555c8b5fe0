namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>A version of a data-management item and where its content is stored.</summary>
internal interface IVersion : IForgeNamedNodeEntity
{
    string StorageId { get; }

    IForgeDmUrn Urn { get; }

    int VersionNumber { get; }

    long? StorageSize { get; }
}
