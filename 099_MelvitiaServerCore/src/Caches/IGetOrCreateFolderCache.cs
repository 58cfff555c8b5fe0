using System;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Caches
{
    /// <summary>
    /// Interface to describe a cache for calls to getOrCreateFolder.
    /// </summary>
    internal interface IGetOrCreateFolderCache
    {
        /// <summary>
        /// Returns the item from the cache.
        /// </summary>
        /// <param name="providerId">The id of the provider.</param>
        /// <param name="path">The path for the folder to get or create.</param>
        /// <param name="getOrCreateUncachedFolder">The function to return uncached folder map.</param>
        /// <returns>
        /// The created folder item which is not checked in.
        /// </returns>
        Item Get(Guid providerId, FolderRelativePath path, Func<FolderRelativePath, Item> getOrCreateUncachedFolder);
    }
}
