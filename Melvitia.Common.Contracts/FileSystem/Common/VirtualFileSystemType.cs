namespace Melvitia.Common.Contracts.FileSystem.Common;

public enum VirtualFileSystemType
{
    None,
    Shell,
    FileServer,
    Simple,
}
