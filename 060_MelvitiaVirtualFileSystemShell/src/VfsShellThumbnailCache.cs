using Autodesk.Common.IO;
using System;
using System.IO;
using Directory = Autodesk.Common.IO.Directory;

using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using File = System.IO.File;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Stores thumbnail bytes as files under the local application data folder.
    /// </summary>
    internal class VfsShellThumbnailCache : IShellThumbnailCache
    {
        private readonly FolderPath _cacheDirectory;
        private readonly string _localAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ExampleVendor", "Desktop Connector");
        public VfsShellThumbnailCache()
        {
            // Any thumbnails left from a previous run are deleted when the cache is created.
            _cacheDirectory = new FolderPath(Path.Combine(_localAppDataPath, "Temp", "DC-Thumbnails"));
            ClearThumbnailCache();
        }
        internal void ClearThumbnailCache()
        {
            if (System.IO.Directory.Exists((string)_cacheDirectory))
            {
                Directory.DeleteDirectoryWithReadOnlyFiles(_cacheDirectory, true);
            }
        }

        /// <summary>
        /// Generates a file name that is unique across users. So that re-use of %temp%
        /// for thumbnails does not break the LocalCache thumbnail hash checking
        /// </summary>
        public FilePath CacheThumbnail(VfsShellItem item, byte[] data, int maximumSizeInPixels)
        {
            // The folder is recreated on demand, since it may have been cleared or not yet exist.
            if (!System.IO.Directory.Exists(_cacheDirectory.Value))
            {
                System.IO.Directory.CreateDirectory(_cacheDirectory.Value);
            }

            // A new GUID makes every call produce a new file, e.g. "a.dwg.256.<guid>.bmp", so
            // repeated requests for the same item never overwrite each other.
            string uniqueName = string.Format("{0}.{1}.{2}.bmp", item.Name, maximumSizeInPixels, Guid.NewGuid().ToString());
            FilePath filePath = new FilePath(Path.Combine(_cacheDirectory.Value, uniqueName));
            File.WriteAllBytes((string)filePath, data);
            return filePath;
        }


        /// <summary>
        /// Generates a file name that is unique across users. So that re-use of %temp%
        /// for thumbnails does not break the LocalCache thumbnail hash checking
        /// </summary>
        public FilePath CacheThumbnail(IShellItem item, byte[] data, int maximumSizeInPixels)
        {
            if (!System.IO.Directory.Exists(_cacheDirectory.Value))
            {
                System.IO.Directory.CreateDirectory(_cacheDirectory.Value);
            }

            string uniqueName = string.Format("{0}.{1}.{2}.bmp", item.Name, maximumSizeInPixels, Guid.NewGuid().ToString());
            FilePath filePath = new FilePath(Path.Combine(_cacheDirectory.Value, uniqueName));
            File.WriteAllBytes((string)filePath, data);
            return filePath;
        }
    }

}
