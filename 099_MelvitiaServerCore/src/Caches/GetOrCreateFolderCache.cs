using System;
using System.Collections.Concurrent;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Caches
{
    /// <summary>
    /// Remembers the folders got or created during one execution context, per provider and path, so
    /// a folder is got or created once.
    /// </summary>
    internal sealed class GetOrCreateFolderCache : IGetOrCreateFolderCache
    {
        private readonly ConcurrentDictionary<Tuple<Guid, string>, Item> _folders = new ConcurrentDictionary<Tuple<Guid, string>, Item>();

        public Item Get(Guid providerId, FolderRelativePath path, Func<FolderRelativePath, Item> getOrCreateUncachedFolder)
        {
            var key = Tuple.Create(providerId, (path.Value ?? string.Empty).ToUpperInvariant());
            if (_folders.TryGetValue(key, out var folder))
            {
                return folder;
            }

            folder = getOrCreateUncachedFolder(path);
            if (!folder.IsNull)
            {
                _folders[key] = folder;
            }

            return folder;
        }
    }
}
