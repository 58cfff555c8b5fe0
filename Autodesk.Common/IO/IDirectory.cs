namespace Autodesk.Common.IO;

/// <summary>Folder operations behind an interface so they can be replaced.</summary>
public interface IDirectory
{
    bool Exists(string path);

    void CreateDirectory(string path);

    /// <summary>Deletes the folder with its contents, read-only files included.</summary>
    void Delete(string path);
}
