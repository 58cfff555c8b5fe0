namespace Melvitia.Common.Contracts.FileSystem.Common;

[System.Flags]
public enum RemoteFileCapabilities
{
    None = 0,
    Expand = 1 << 0,
    Move = 1 << 1,
    Rename = 1 << 2,
    Delete = 1 << 3,
    CanDownload = 1 << 4,
    CanReplace = 1 << 5,
    CanRename = 1 << 6,
    Create = 1 << 7,
    Update = 1 << 8,
    DownloadLocationSupport = 1 << 9,
    VersionSupport = 1 << 10,
    CanCreateFile = 1 << 11,
    CanCreateFolder = 1 << 12,
    CanDeleteFile = 1 << 13,
    CanContainFiles = 1 << 14,
    CanGetFile = 1 << 15,
    CanMove = 1 << 16,
    DeleteFolder = 1 << 17,
    CreateChildFolder = 1 << 18,
    WriteProperties = 1 << 19,
    DeleteFile = 1 << 20,
    WriteContents = 1 << 21,
    All = Expand | Move | Rename | Delete | CanDownload | CanReplace | CanRename | Create | Update | DownloadLocationSupport | VersionSupport | CanCreateFile | CanCreateFolder | CanDeleteFile | CanContainFiles | CanGetFile | CanMove | DeleteFolder | CreateChildFolder | WriteProperties | DeleteFile | WriteContents,
    DefaultForFile = Delete | Move | Rename | Update | CanDownload | CanReplace,
}
