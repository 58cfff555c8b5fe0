namespace Autodesk.Common.IO.Implementation;

/// <summary><see cref="IDirectory"/> on the machine's file system.</summary>
public sealed class Directory : IDirectory
{
    public bool Exists(string path) => System.IO.Directory.Exists(path);

    public void CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);

    public void Delete(string path) => IO.Directory.DeleteDirectoryWithReadOnlyFiles(path, true);
}
