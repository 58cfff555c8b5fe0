/*
 * Holds two separate item caches and sends every call to one of them, picked by whether the shell
 * utilities say file-system attributes should be used, so items cached in one mode are not seen in
 * the other.
 */
using System.Collections.Generic;

using Melvitia.ShellBoost.Interfaces;

using callback.ShellBoost.Core;

namespace Melvitia.ShellBoost
{
    internal class ShellItemCachePerFileSystemAttributes : IShellItemCache
    {
        private readonly ShellItemCache _fileSystemItemCache = new ShellItemCache();
        private readonly ShellItemCache _virtualItemCache = new ShellItemCache();

        /// <summary>
        /// Picked again on each access, so Clear() and Clear(paths) only touch the cache for the
        /// mode in effect at that moment.
        /// </summary>
        private ShellItemCache Cache =>
            ShellUtilities.ShouldUseFileSystemAttributes() ? _fileSystemItemCache : _virtualItemCache;

        public void AddItemToCache(ShellItemIdList idList, ShellItem item)
        {
            Cache.AddItemToCache(idList, item);
        }

        public void Clear()
        {
            Cache.Clear();
        }
        public void Clear(IEnumerable<Autodesk.Common.IO.RelativePath> relativePaths)
        {
            Cache.Clear(relativePaths);
        }

        public bool Contains(Autodesk.Common.IO.RelativePath relativePath) => Cache.Contains(relativePath);

        public bool TryGetItemFromCache(ShellItemIdList idList, out ShellItem item)
        {
            return Cache.TryGetItemFromCache(idList, out item);
        }
    }
}
