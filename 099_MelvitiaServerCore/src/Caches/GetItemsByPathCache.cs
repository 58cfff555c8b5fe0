using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Caches
{
    /// <summary>
    /// Remembers the items found by path during one execution context, per provider; paths are
    /// compared ignoring case. Only the paths not cached yet are asked for.
    /// </summary>
    internal sealed class GetItemsByPathCache : IGetItemsByPathCache
    {
        private readonly ConcurrentDictionary<Tuple<Guid, string>, Item> _items = new ConcurrentDictionary<Tuple<Guid, string>, Item>();

        /// <summary>
        /// One cache belongs to one execution context and is shared by the contexts spawned from it.
        /// </summary>
        public GetItemsByPathCache(CoreExecutionContext executionContext)
        {
        }

        public Item[] Get(Guid providerId, RelativePath[] paths, Func<RelativePath[], Item[]> getUncachedItems)
        {
            var uncached = paths.Where(p => !_items.ContainsKey(Key(providerId, p))).ToArray();
            if (uncached.Length > 0)
            {
                Update(providerId, getUncachedItems(uncached) ?? Array.Empty<Item>());
            }

            var result = new List<Item>();
            foreach (var path in paths)
            {
                if (_items.TryGetValue(Key(providerId, path), out var item))
                {
                    result.Add(item);
                }
            }

            return result.ToArray();
        }

        public void Update(Guid providerId, Item item)
        {
            if (!item.IsNull)
            {
                _items[Key(providerId, item.RelativePath)] = item;
            }
        }

        public void Update(Guid providerId, IEnumerable<Item> items)
        {
            foreach (var item in items)
            {
                Update(providerId, item);
            }
        }

        public void Remove(Guid providerId, IEnumerable<Item> items)
        {
            foreach (var item in items.Where(i => !i.IsNull))
            {
                _items.TryRemove(Key(providerId, item.RelativePath), out _);
            }
        }

        private static Tuple<Guid, string> Key(Guid providerId, RelativePath path) =>
            Tuple.Create(providerId, (path.Value ?? string.Empty).ToUpperInvariant());
    }
}
