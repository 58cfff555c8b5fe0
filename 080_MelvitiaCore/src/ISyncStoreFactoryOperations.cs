using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;

namespace Melvitia.Core
{
    /// <summary>
    /// Provides operations to perform factory operations on data stores on disk. 
    /// </summary>
    public interface ISyncStoreFactoryOperations
    {
        /// <summary>
        ///     Creates a new ISyncStore instance using the given format and key
        /// </summary>
        ISyncStore CreateStore(string driveType, FileSystemId subscriptionFolderId, string storeKey);

        /// <summary>
        /// Creates a new ISyncStore instance at the store key location and copies the source to it 
        /// </summary>
        ISyncStore CreateStoreFrom(string driveType, FileSystemId subscriptionFolderId, string storeKey, ISyncStore sourceStore);

        /// <summary>
        ///     Deletes the store on disk
        /// </summary>
        void DeleteStore(string driveType, string storeKey, ISyncStore store);

        /// <summary>
        ///     Returns true if the store of the given format and key combination already exists.
        /// </summary>
        bool StoreExists(string driveType, string storeKey);
    }
}
