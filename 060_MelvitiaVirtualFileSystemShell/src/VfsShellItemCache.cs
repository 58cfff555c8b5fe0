using callback.ShellBoost.Core;
using Autodesk.Extensions;
using System.Collections.Concurrent;
using System.Linq;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Shell.Interfaces;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Used as a responsive intermediate cache. If an item is not found in the cache, then the shell folder implementation
    /// needs to reach out to retrieve the item from the native context. To be truly responsive, we should combine this with a background
    /// cache, which is later used by this cache.
    /// </summary>
    internal class VfsShellItemCache : IVfsShellItemCache
    {
        /// <summary>
        /// Keys are whole ID lists, so an item reached by different paths can be cached more than
        /// once. Values may be null, which records a lookup that found nothing.
        /// </summary>
        private readonly ConcurrentDictionary<ShellItemIdList, ShellItem> _cache = new();
        public VfsShellItemCache(INseOptions nseOptions)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));
        }

        public bool TryGetItemFromCache(ShellItemIdList idList, out ShellItem? item)
        {
            return _cache.TryGetValue(idList, out item);
        }

        public void AddItemToCache(ShellItemIdList idList, ShellItem? item)
        {
            // Overwrites any existing entry, so the last value added for a list is the one kept.
            _cache[idList] = item;
        }

        public void RemoveItemFromCache(ShellItemIdList idList)
        {
            _cache.TryRemove(idList, out _);
        }

        public void RemoveItemFromCache(string fileSystemPath)
        {
            // The matches are copied to a list first, so the dictionary is not changed while it is
            // being enumerated. Null entries are skipped, which leaves cached misses in place.
            _cache
                .Where(kvp => kvp.Value is not null && kvp.Value.FileSystemPath == fileSystemPath)
                .ToList()
                .ForEach(kvp => _cache.TryRemove(kvp.Key, out _));
        }

        public void Clear() => _cache.Clear();
    }
}
