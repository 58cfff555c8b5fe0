using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;

namespace SyncEngine.Model
{
    /// <summary>
    /// A generic object that is the base class for files and folders.
    /// Two objects are equal when they are of the same type and all of their values match.
    /// </summary>
    public abstract class SyncObject : ISyncObject
    {
        /// <summary>
        /// Lets callers branch on file or folder without a type test.
        /// </summary>
        public abstract SyncObjectType SyncObjectType { get; }

        /// <inheritdoc />
        protected SyncObject(
            SyncObjectId id,
            SyncObjectId parentId,
            string providerMetadata,
            string name,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt)
        {
            // Only the wrapped Value is checked, because SyncObjectId is passed by value and
            // cannot itself be null. An empty string still passes here.
            Check.IsNotNull(id.Value, nameof(id));
            Check.IsNotNull(parentId.Value, nameof(parentId));
            Check.IsNotNull(providerMetadata, nameof(providerMetadata));
            Check.IsNotNull(name, nameof(name));

            // Every property is get-only, so an instance never changes after construction. Use
            // WithParentId to get a moved copy.
            Id = id;
            ParentId = parentId;
            ProviderMetadata = providerMetadata;
            Name = name;
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
        }

        /// <summary>
        /// Clone the item with the specified new parent, keeping all other existing values.
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public abstract SyncObject WithParentId(SyncObjectId parentId);

        /// <summary>
        /// Compare two <see cref="SyncObject"/>s and list which fields are different between them
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static ChangedFields Diff<T>(T first, T second) where T : SyncObject
        {
            // Fields are reported independently. For example, a rename plus a move yields Name |
            // ParentId, which is 8 | 2 = 10.
            var changed = ChangedFields.None;

            if (first.Id != second.Id)
            {
                changed |= ChangedFields.Id;
            }

            if (first.ParentId != second.ParentId)
            {
                changed |= ChangedFields.ParentId;
            }

            // This uses the == operator, which is ordinal, so it matches the ordinal comparison in
            // Equals.
            if (first.ProviderMetadata != second.ProviderMetadata)
            {
                changed |= ChangedFields.ProviderMetadata;
            }

            if (first.Name != second.Name)
            {
                changed |= ChangedFields.Name;
            }

            if (first.CreatedAt != second.CreatedAt)
            {
                changed |= ChangedFields.CreatedAt;
            }

            if (first.ModifiedAt != second.ModifiedAt)
            {
                changed |= ChangedFields.ModifiedAt;
            }

            // Size and Version are compared only when both arguments are files. For folders those
            // bits are never set.
            if (first is SyncFile file1 && second is SyncFile file2)
            {
                if (file1.Version != file2.Version)
                {
                    changed |= ChangedFields.Version;
                }

                if (file1.Size != file2.Size)
                {
                    changed |= ChangedFields.Size;
                }
            }

            return changed;
        }

        /// <summary>
        /// The identifier of the item.
        /// </summary>
        public SyncObjectId Id { get; }

        /// <summary>
        /// The identifier of the parent of the item.
        /// </summary>
        public SyncObjectId ParentId { get; }

        /// <summary>
        /// Used to track additional metadata about this file that is provider specific.
        /// For example, a team document that tracks a teams file's hash would store it here.
        /// </summary>
        public string ProviderMetadata { get; }

        /// <summary>
        /// Human-readable name of the item. Note this may not be unique within a folder.
        /// This property maintains the original case of the item and should be used for file system
        /// operations with a case-sensitive provider.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The time the item was inserted in the document.
        /// </summary>
        public DateTimeOffset CreatedAt { get; }

        /// <summary>
        /// The time the item was last modified in the document.
        /// </summary>
        public DateTimeOffset ModifiedAt { get; }

        /// <inheritdoc cref="object.ToString"/>
        public override string ToString() => Name;

        /// <inheritdoc cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            // The exact runtime types must match, so a file is never equal to a folder, even when
            // every shared field agrees.
            if (obj is null || GetType() != obj.GetType())
            {
                return false;
            }

            var clone = (SyncObject)obj;

            if (Id != clone.Id)
            {
                return false;
            }

            if (ParentId != clone.ParentId)
            {
                return false;
            }

            if (!string.Equals(ProviderMetadata, clone.ProviderMetadata, StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(Name, clone.Name, StringComparison.Ordinal))
            {
                return false;
            }

            if (CreatedAt != clone.CreatedAt)
            {
                return false;
            }

            if (ModifiedAt != clone.ModifiedAt)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc cref="object.GetHashCode"/>
        public abstract override int GetHashCode();

        /// <summary>
        /// Each field has its own bit, so a result can be tested for any combination with a bitwise
        /// mask.
        /// </summary>
        [Flags]
        public enum ChangedFields
        {
            None = 0,
            Id = 1 << 0,
            ParentId = 1 << 1,
            ProviderMetadata = 1 << 2,
            Name = 1 << 3,
            CreatedAt = 1 << 4,
            ModifiedAt = 1 << 5,
            /// <summary>
            /// Size and Version come from SyncFile only.
            /// </summary>
            Size = 1 << 6,
            Version = 1 << 7,
        }
    }
}
