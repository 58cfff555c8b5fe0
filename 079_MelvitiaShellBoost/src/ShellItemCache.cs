/*
 * Caches shell items by ID list and keeps a reverse index from relative path to the ID lists
 * stored under it, so a whole path can be evicted at once. AddItemToCache writes both maps.
 * TryGetItemFromCache reads only the forward map, while Contains and Clear(paths) work through the
 * reverse index. Both maps are concurrent dictionaries.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Autodesk.Common;
using Autodesk.Common.Collections;
using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.ShellBoost.Interfaces;

using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;

namespace Melvitia.ShellBoost
{
    internal sealed class ShellItemCache : IShellItemCache
    {
        /// <summary>
        /// Forward map; adding an ID list that is already present replaces its item.
        /// </summary>
        private readonly ConcurrentDictionary<ShellItemIdList, ShellItem> _cache =
            new ConcurrentDictionary<ShellItemIdList, ShellItem>();
        /// <summary>
        /// Maps a relative path to every ID list added with an item at that path; the set means
        /// adding the same ID twice records it once.
        /// </summary>
        private readonly ConcurrentDictionary<RelativePath, ConcurrentSet<ShellItemIdList>> _reverseCache =
            new ConcurrentDictionary<RelativePath, ConcurrentSet<ShellItemIdList>>();

        public bool TryGetItemFromCache(ShellItemIdList idList, out ShellItem item)
        {
            return _cache.TryGetValue(idList, out item);
        }

        public void AddItemToCache(ShellItemIdList idList, ShellItem item)
        {
            _cache[idList] = item;
            if (item is IMelvitiaShellItem melvitiaItem)
            {
                // Only items exposing IMelvitiaShellItem have a relative path, so other items can be
                // found by id but never evicted through Clear(paths).
                if (!_reverseCache.TryGetValue(melvitiaItem.Item.RelativePath, out var existing))
                {
                    existing = new ConcurrentSet<ShellItemIdList>();
                    _reverseCache[melvitiaItem.Item.RelativePath] = existing;
                }
                existing?.Add(idList);
            }
        }

        /// <summary>
        /// A path whose set exists but is empty counts as not cached.
        /// </summary>
        public bool Contains(RelativePath relativePath) => _reverseCache.TryGetValue(relativePath, out var existing) && existing.Any();
        
        public void Clear()
        {
            _cache.Clear();
            _reverseCache.Clear();
        }
        /// <summary>
        /// Each path's index entry is removed first, then every ID list it held is dropped from the
        /// forward map; paths not in the index are skipped.
        /// </summary>
        public void Clear(IEnumerable<RelativePath> relativePaths)
        {
            foreach (var relativePath in relativePaths)
            {
                if (_reverseCache.TryRemove(relativePath, out var cachedItemIds))
                {
                    foreach (var itemId in cachedItemIds)
                    {
                        _cache.TryRemove(itemId, out _);
                    }
                }
            }
        }
    }
}
