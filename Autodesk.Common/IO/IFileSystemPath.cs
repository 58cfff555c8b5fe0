namespace Autodesk.Common.IO;

/// <summary>A full path of a file or folder on a local or network drive.</summary>
public interface IFileSystemPath
{
    string Value { get; }
}
