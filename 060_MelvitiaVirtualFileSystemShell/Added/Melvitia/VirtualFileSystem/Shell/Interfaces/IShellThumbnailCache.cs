using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.Shell.Interfaces
{
    /// <summary>Keeps thumbnail images as files the shell can load.</summary>
    internal interface IShellThumbnailCache
    {
        FilePath CacheThumbnail(VfsShellItem item, byte[] data, int maximumSizeInPixels);
    }
}
