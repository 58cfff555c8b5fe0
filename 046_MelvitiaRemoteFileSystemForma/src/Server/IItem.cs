namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>A data-management item (a file's lineage) with its latest version and reservation.</summary>
internal interface IItem : IForgeNodeEntity
{
    bool Hidden { get; }

    IVersion TipVersion { get; }

    IForgeDmUrn ParentFolderUrn { get; }

    bool Reserved { get; }

    DateTimeOffset? ReservedTime { get; }

    string ReservedUserId { get; }

    string ReservedUserName { get; }

    IForgeDmUrn Urn { get; }

    Uri WebView { get; }
}
