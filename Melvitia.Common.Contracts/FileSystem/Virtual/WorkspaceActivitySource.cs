namespace Melvitia.Common.Contracts.FileSystem.Virtual;

/// <summary>Who caused a workspace change.</summary>
public enum WorkspaceActivitySource
{
    Local,
    Virtual,
    Datasync,
    UploadManager,
    InternalLogic,
}
