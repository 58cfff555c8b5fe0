namespace Melvitia.Common.Contracts.FileSystem.Common;

public static class FileSystemNameExtensions
{
    public static FileSystemName ToFileSystemName(this string name) => new FileSystemName(name);
}
