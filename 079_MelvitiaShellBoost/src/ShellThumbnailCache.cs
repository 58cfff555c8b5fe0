/*
 * Writes thumbnail bytes as bitmap files under a Temp\Thumbnails folder and can delete that whole
 * folder. CacheThumbnail creates the folder on demand, and each call writes a new uniquely named
 * file.
 */
using System;
using System.IO;

using Autodesk.Common.IO;

using Melvitia.Common.Contracts.Shell.Interfaces;
using File = System.IO.File;

namespace Melvitia.ShellBoost
{
    internal class ShellThumbnailCache : IShellThumbnailCache
    {
        private readonly FolderPath _cacheDirectory;

        public ShellThumbnailCache(FolderPath appDataPath)
        {
            _cacheDirectory = new FolderPath(Path.Combine(appDataPath, "Temp", "Thumbnails"));
        }

        /// <summary>
        /// Does nothing when the folder is missing. Otherwise it removes the folder and everything
        /// in it, including read-only files.
        /// </summary>
        public void ClearThumbnailCache()
        {
            if (System.IO.Directory.Exists(_cacheDirectory))
            {
                Autodesk.Common.IO.Directory.DeleteDirectoryWithReadOnlyFiles(_cacheDirectory, true);
            }
        }

        public FilePath CacheThumbnail(IShellItem item, byte[] data, int maximumSizeInPixels)
        {
            if (!System.IO.Directory.Exists(_cacheDirectory))
            {
                System.IO.Directory.CreateDirectory(_cacheDirectory);
            }

            // The name is built from the item name, the size and a new Guid, for example
            // "Plan.png.256.<guid>.bmp". Repeated requests for the same item add new files rather
            // than overwrite old ones.
            string fileName = $"{item.Name}.{maximumSizeInPixels}.{Guid.NewGuid().ToString()}.bmp";
            var path = new FilePath(Path.Combine(_cacheDirectory, fileName));

            File.WriteAllBytes(path, data);

            return path;
        }
    }
}
