namespace Autodesk.Common.IO;

/// <summary>A full path known to name a file.</summary>
public interface IFilePath : IFileSystemPath
{
}
