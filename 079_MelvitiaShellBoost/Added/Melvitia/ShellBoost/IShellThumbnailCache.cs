using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Thumbnails of host items kept as files for Explorer.
    /// </summary>
    public interface IShellThumbnailCache
    {
        void ClearThumbnailCache();

        FilePath CacheThumbnail(IShellItem item, byte[] data, int maximumSizeInPixels);
    }
}
