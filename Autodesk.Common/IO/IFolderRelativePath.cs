namespace Autodesk.Common.IO;

/// <summary>A relative path known to name a folder.</summary>
public interface IFolderRelativePath : IRelativePath
{
}
