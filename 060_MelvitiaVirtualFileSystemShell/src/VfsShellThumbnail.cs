/*
 * Produces thumbnails for one virtual-drive item by asking the mounted drive for image bytes,
 * having the thumbnail cache write them to a file and handing that file to the shell as an image.
 * It offers no icon form.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using System;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal class VfsShellThumbnail : ShellThumbnail
    {
        private readonly IMountedDrive _drive;
        private readonly IShellThumbnailCache _thumbnailCache;
        private readonly VfsShellItem _item;

        /// <summary>
        /// Built once from the path string given to the constructor, which must not be empty or
        /// whitespace.
        /// </summary>
        private readonly FileSystemPath fileSystemPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="VfsShellThumbnail"/> class.
        /// </summary>
        /// <param name="filePath">The full path</param>
        internal VfsShellThumbnail(IMountedDrive mountedDrive, IShellThumbnailCache thumbnailCache, string filePath, VfsShellItem item)
        {
            Check.IsNotNull(mountedDrive, nameof(mountedDrive));
            Check.IsNotNull(thumbnailCache, nameof(thumbnailCache));
            Check.IsNotNullOrWhitespace(filePath, "fileSystemPath");
            Check.IsNotNull(item, nameof(item));

            _drive = mountedDrive; 
            _thumbnailCache = thumbnailCache;
            _item = item;
            fileSystemPath = new FileSystemPath(filePath);
        }

        public override ShellThumbnailAsIcon GetImageAsIcon(GILIN inOptions)
        {
            return null;
        }

        /// <summary>
        /// Returns null when the item does not support thumbnails or the drive returns no data.
        /// </summary>
        public override ShellThumbnailAsImage GetAsImage(int width, int height)
        {
            if (!_item.SupportsThumbnails)
            {
                return null;
            }
            // The requested box is reduced to its longer side, so a 256 by 144 request asks the
            // drive for 256 pixels.
            int maximumSizeInPixels = Math.Max(width, height);
            // Blocks the calling thread until the drive's asynchronous fetch completes, and the
            // fetch cannot be cancelled.
            byte[] data = _drive.GetThumbnailAsync(fileSystemPath, maximumSizeInPixels, System.Threading.CancellationToken.None).GetSynchronousResult();

            if (data == null)
            {
                return null;
            }

            // The cache writes the bytes to a file, and the shell receives that file's path rather
            // than the bytes.
            return new ShellThumbnailAsImage(_thumbnailCache.CacheThumbnail(_item, data, maximumSizeInPixels));
        }
    }

}
