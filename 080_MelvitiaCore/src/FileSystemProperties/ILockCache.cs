using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.FileSystemProperties
{
    /// <summary>
    /// Cache of file lock status, keyed by file system id.
    /// </summary>
    internal interface ILockCache
    {
        IFileLockInformation GetLockInformation(IFileSystemId fileId);
        /// <summary>
        /// Batch lookup keyed by the file system unique id string rather than by the id object.
        /// </summary>
        System.Collections.Generic.IDictionary<string /*filesSystemUniqueId*/, IFileLockInformation> GetLockInformation(System.Collections.Generic.IEnumerable<string> filesSystemUniqueIds);

        /// <summary>
        ///     Update or install a file, it's properties and lock status in the cache.
        /// 
        ///     We do not insert the provided file entity with the new lock status if the file does not exist in the cache.
        /// </summary>
        LockResult SetLockStatus(IFileSystemId fileId, IFileLockInformation status, System.Collections.Generic.IReadOnlyDictionary<string, IFileSystemPropertyValue> properties);

        /// <summary>
        /// Clears the lock status for a single file.
        /// </summary>
        void DeleteLockStatus(IFileSystemId fileId);

        /// <summary>
        /// Removes the given items from the cache.
        /// </summary>
        void DeleteItems(System.Collections.Generic.IEnumerable<IFileSystemId> objects);
    }

    /// <summary>
    /// Combines attribute, property and lock access in one cache. It is disposable, so callers
    /// release it when done.
    /// </summary>
    internal interface IPropertyCache : IAttributesAccess, IPropertiesAccess, ILockCache, System.IDisposable
    {
        /// <summary>
        /// The map projects each input to its remote properties. Only attributes that changed come
        /// back, keyed by id.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<FileSystemId, FileAttributesChangeResult> SetFileProperties<T>(System.Collections.Generic.IEnumerable<T> objects, System.Func<T, RemoteFileProperties> map);

        System.Collections.Generic.IReadOnlyDictionary<FileSystemId, FolderAttributesChangedResult> SetFolderProperties<T>(System.Collections.Generic.IEnumerable<T> objects, System.Func<T, RemoteFolderProperties> map);

        /// <summary>
        /// Get property information for given <paramref name="fileSystemIds"/>.
        /// </summary>
        /// <param name="fileSystemIds">The collection of file system ids for which to get property information.</param>
        /// <returns>An object with the property information for the given ids. If an id is not found, then
        /// the value of the dictionary would be <c>null</c>.</returns>
        System.Collections.Generic.IReadOnlyDictionary<FileSystemId, Melvitia.Common.Contracts.FileSystem.Common.FilePropertyInformation> GetPropertyInformation(System.Collections.Generic.IEnumerable<FileSystemId> fileSystemIds);

        /// <summary>
        /// Folders already present in the cache.
        /// </summary>
        System.Collections.Generic.IEnumerable<FileSystemPropertiesModel> GetExistingFolders();
    }

    /// <summary>
    /// Creates and deletes property caches, keyed by drive type and store key.
    /// </summary>
    internal interface IPropertyCacheFactory
    {
        /// <summary>
        /// Creates the property cache for a drive type and store key.
        /// </summary>
        IPropertyCache CreatePropertyCache(string driveType, string storeKey);
        void DeletePropertyCache(string driveType, string storeKey);
    }


}
