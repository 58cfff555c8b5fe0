using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>Gives a file's thumbnail as image bytes (null when there is none).</summary>
public interface IThumbnailProvider
{
    byte[]? GetThumbnailAsBytes(FilePath filePath);
}
