/*
 * Creates a sync store from drive type, subscription folder id and key; deletion also takes the
 * store instance and returns a bool.
 */
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;

namespace Melvitia.Core
{
    internal interface ISyncStoreFactory
    {
        ISyncStore CreateSyncStore(string driveType, FileSystemId subscriptionFolderId, string storeKey);

        bool DeleteSyncStore(string driveType, FileSystemId subscriptionFolderId, string storeKey, ISyncStore store);
    }
}
