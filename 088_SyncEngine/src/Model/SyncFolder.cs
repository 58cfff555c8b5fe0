/*
 * Defines a folder node of the sync model that adds no fields of its own to SyncObject.
 * WithParentId returns a copy that differs only in its parent. Equality and hashing both use the
 * six base fields.
 */
using Melvitia.FileSystem.Common.Contracts;
using System;

namespace SyncEngine.Model
{
    public sealed class SyncFolder : SyncObject, ISyncFolder
    {
        public SyncFolder(
            SyncObjectId id,
            SyncObjectId parentId,
            string providerMetadata,
            string name,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
            : base(id, parentId, providerMetadata, name, createdAt, modifiedAt)
        {
        }

        /// <inheritdoc />
        public override SyncObjectType SyncObjectType => SyncObjectType.Folder;

        /// <inheritdoc />
        public override SyncObject WithParentId(SyncObjectId parentId)
        {
            return new SyncFolder(Id, parentId, ProviderMetadata, Name, CreatedAt, ModifiedAt);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // The base method requires the same runtime type and ordinal-equal values for all six
            // base fields.
            return base.Equals(obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses the same six values that the base Equals compares, which keeps it
            // consistent with equality.
            return (Id, ParentId, ProviderMetadata, Name, CreatedAt, ModifiedAt).GetHashCode();
        }
    }
}
