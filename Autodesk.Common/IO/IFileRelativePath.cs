namespace Autodesk.Common.IO;

/// <summary>A relative path known to name a file.</summary>
public interface IFileRelativePath : IRelativePath
{
}
