/*
 * Builds concrete SyncFile and SyncFolder instances behind the ISyncObjectFactory interface. Each
 * kind of object has two overloads: one takes raw id strings and wraps them in SyncObjectId, and
 * the other takes SyncObjectId values directly. All four overloads reach the same constructors.
 * Those constructors run the base checks that the id value, the parent id value, providerMetadata
 * and name are not null.
 */
using System;
using Melvitia.FileSystem.Common.Contracts;

namespace SyncEngine.Model
{
    public sealed class SyncObjectFactory : ISyncObjectFactory
    {
        /// <inheritdoc />
        public ISyncFile CreateSyncFile(
            string id,
            string parentId,
            string providerMetadata,
            string name,
            long size,
            long version,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
        {
            // Both strings are wrapped in new SyncObjectId values before construction. The base
            // constructor then checks each Value, so a null id or parent string is caught there
            // rather than here.
            return new SyncFile(
                new SyncObjectId(id),
                new SyncObjectId(parentId),
                providerMetadata,
                name,
                size,
                version,
                createdAt,
                modifiedAt);
        }

        /// <inheritdoc />
        public ISyncFile CreateSyncFile(
            SyncObjectId id,
            SyncObjectId parentId,
            string providerMetadata,
            string name,
            long size,
            long version,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
        {
            // The ids are passed through unchanged; only the SyncObject constructor validates them
            // and the other arguments.
            return new SyncFile(
                id,
                parentId,
                providerMetadata,
                name,
                size,
                version,
                createdAt,
                modifiedAt);
        }

        /// <inheritdoc />
        public ISyncFolder CreateSyncFolder(
            string id,
            string parentId,
            string providerMetadata,
            string name,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
        {
            // Folders take no size or version, so only the six base fields are forwarded.
            return new SyncFolder(
                new SyncObjectId(id),
                new SyncObjectId(parentId),
                providerMetadata,
                name,
                createdAt,
                modifiedAt);
        }

        /// <inheritdoc />
        public ISyncFolder CreateSyncFolder(
            SyncObjectId id,
            SyncObjectId parentId,
            string providerMetadata,
            string name,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
        {
            return new SyncFolder(
                id,
                parentId,
                providerMetadata,
                name,
                createdAt,
                modifiedAt);
        }
    }
}
