namespace Autodesk.Common.IO;

/// <summary>A path relative to a root folder (a drive's or a workspace's); empty for the root itself.</summary>
public interface IRelativePath
{
    string Value { get; }
}
