/*
 * Defines a file node of the sync model, extending the shared SyncObject fields with a size and a
 * version. WithParentId copies every field into a new instance and changes only the parent.
 * Equality first runs the base comparison, which covers type, ids, metadata, name and timestamps,
 * and then also compares the version and the size. The hash code covers the same eight values that
 * Equals compares.
 */
using Melvitia.FileSystem.Common.Contracts;
using System;

namespace SyncEngine.Model
{
    public sealed class SyncFile : SyncObject, ISyncFile
    {
        public SyncFile(
            SyncObjectId id,
            SyncObjectId parentId,
            string providerMetadata,
            string name,
            long size,
            long version,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
            : base(id, parentId, providerMetadata, name, createdAt, modifiedAt)
        {
            Size = size;
            Version = version;
        }

        /// <summary>
        /// File size
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// The current version of this object.
        /// </summary>
        public long Version { get; set; }

        /// <inheritdoc />
        public override SyncObjectType SyncObjectType => SyncObjectType.File;

        /// <inheritdoc />
        public override SyncObject WithParentId(SyncObjectId parentId)
        {
            return new SyncFile(Id, parentId, ProviderMetadata, Name, Size, Version, CreatedAt, ModifiedAt);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // The base method returns false unless obj has exactly the same runtime type, so the
            // cast below always succeeds.
            if (!base.Equals(obj))
            {
                return false;
            }

            var clone = (SyncFile)obj;

            if (Version != clone.Version)
            {
                return false;
            }

            if (Size != clone.Size)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // This tuple holds the same fields that Equals compares, so two equal files always
            // produce the same hash.
            return (Id, ParentId, ProviderMetadata, Name, Size, Version, CreatedAt, ModifiedAt).GetHashCode();
        }
    }
}
