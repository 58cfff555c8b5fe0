using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using System;

namespace SyncEngine.Model
{
    public static class SyncObjectFactoryExtensions
    {

        /// <summary>
        /// Creates an sync file to be updated from an existing sync file. Use when renaming or moving
        /// project objects.
        /// </summary>
        public static ISyncFile CreateSyncFileFromExistingSyncObject(
           this ISyncObjectFactory factory,
           ISyncObject existingObject, SyncObjectId parentId, string name,
           long size, DateTimeOffset modifiedAt)
        {
            // Only factory is checked. A null existingObject fails on the first member access
            // below.
            Check.IsNotNull(factory, nameof(factory));

            // Keeps the id, metadata and creation time of the existing object. Version is reset to
            // 0 rather than copied, and the caller supplies the new parent, name, size and
            // modification time.
            return factory.CreateSyncFile(
                existingObject.Id, parentId,
                existingObject.ProviderMetadata, name, size,
                0, existingObject.CreatedAt, modifiedAt);
        }
        /// <summary>
        /// Creates an sync folder to be updated from an existing sync folder. Use when renaming or moving
        /// project objects.
        /// </summary>
        public static ISyncFolder CreateSyncFolderFromExistingSyncObject(
           this ISyncObjectFactory factory,
           ISyncObject existingObject, SyncObjectId parentId, string name,
           DateTimeOffset modifiedAt)
        {
            Check.IsNotNull(factory, nameof(factory));

            // Carries over the same fields as the file variant. A folder has no version to reset.
            return factory.CreateSyncFolder(
                existingObject.Id, parentId,
                existingObject.ProviderMetadata, name,
                existingObject.CreatedAt, modifiedAt);
        }
    }
}
