/*
 * Creates one thumbnail object per request and hands each the single drive and thumbnail cache
 * given at construction, so every thumbnail fetches from the same drive and writes into the same
 * cache.
 */
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal class VfsShellThumbnailFactory : IVfsShellThumbnailFactory
    {
        private readonly IMountedDrive _mountedDrive;
        private readonly IShellThumbnailCache _thumbnailCache;

        public VfsShellThumbnailFactory(IMountedDrive mountedDrive, IShellThumbnailCache thumbnailCache)
        { 
            Check.IsNotNull(mountedDrive, nameof(mountedDrive));
            Check.IsNotNull(thumbnailCache, nameof(thumbnailCache));

            _mountedDrive = mountedDrive;
            _thumbnailCache = thumbnailCache;
        }

        /// <summary>
        /// Builds a new thumbnail on every call, even for the same item.
        /// </summary>
        public ShellThumbnail CreateShellThumbnail(string filePath, VfsShellItem item)
        {
            return new VfsShellThumbnail(_mountedDrive, _thumbnailCache, filePath, item);
        }
    }
}
