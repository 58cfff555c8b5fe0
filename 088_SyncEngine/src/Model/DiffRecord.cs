/*
 * Models the change found for one sync object as an immutable record of one of four kinds, Create,
 * Delete, Move or Modify, nested in the abstract DiffRecord. Each kind passes the base a fixed
 * ConflictResolutionPriority and a LocalChange built from its DiffObject. Create, Move and Modify
 * list the object as a current file or folder, while Delete lists only its id as deleted. Records
 * never change; SetPath builds a new one of the same kind.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SyncEngine.Model
{
    public abstract class DiffRecord : IDiffRecord
    {
        /// <summary>
        /// Returns a new record of the same kind with the given path and every other value carried
        /// over, leaving this record unchanged.
        /// </summary>
        public abstract DiffRecord SetPath(RelativePath path);

        /// <summary>
        /// Object, path and local changes are passed to IsNotNull. The priority is stored as given:
        /// Delete 0, Create 1, Move 2, Modify 3.
        /// </summary>
        protected DiffRecord(DiffObject diffObject, RelativePath path, int conflictResolutionPriority, ILocalChange localChanges)
        {
            diffObject.IsNotNull(nameof(diffObject));
            path.IsNotNull(nameof(path));
            localChanges.IsNotNull(nameof(localChanges));

            Object = diffObject;
            Path = path;
            ConflictResolutionPriority = conflictResolutionPriority;
            LocalChanges = localChanges;
        }

        #region Records

        [DebuggerDisplay("Create: {Path}")]
        public sealed class Create : DiffRecord
        {
            /// <summary>
            /// Create takes priority 1 and local changes that list the object as a current file or
            /// folder.
            /// </summary>
            public Create(DiffObject diffObject, RelativePath path) : base(diffObject, path, 1, CreateCurrentFileOrFolderLocalChanges(diffObject)) { }

            public override bool Equals(object obj)
            {
                // Only another Create can be equal. Paths are compared by their Value with ordinal
                // rules, so "a/B" and "a/b" are different paths.
                if (obj == null || !GetType().Equals(obj.GetType()))
                {
                    return false;
                }

                var other = (Create)obj;
                if (!Object.Equals(other.Object))
                {
                    return false;
                }

                if (!Path.Value.Equals(other.Path.Value, StringComparison.Ordinal))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Including the runtime type mirrors the type check in Equals, so a Create and a
            /// Delete with the same object and path normally hash differently.
            /// </summary>
            public override int GetHashCode() => (GetType(), Object, Path.Value).GetHashCode();

            public override DiffRecord SetPath(RelativePath path)
                => new Create(Object, path);
        }

        [DebuggerDisplay("Delete: {Path}")]
        public sealed class Delete : DiffRecord
        {
            /// <summary>
            /// Delete takes the lowest priority, 0, and local changes that name only the removed
            /// object's id rather than the object itself.
            /// </summary>
            public Delete(DiffObject diffObject, RelativePath path) : base(diffObject, path, 0, CreateDeletedFileOrFolderLocalChanges(diffObject)) { }

            public override bool Equals(object obj)
            {
                if (obj == null || !GetType().Equals(obj.GetType()))
                {
                    return false;
                }

                var other = (Delete)obj;
                if (!Object.Equals(other.Object))
                {
                    return false;
                }

                if (!Path.Value.Equals(other.Path.Value, StringComparison.Ordinal))
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode() => (GetType(), Object, Path.Value).GetHashCode();

            public override DiffRecord SetPath(RelativePath path)
                => new Delete(Object, path);

            /// <summary>
            /// A folder id goes into DeletedFolders (fourth argument) and a file id into
            /// DeletedFiles (third argument); any other SyncObject type throws
            /// InvalidOperationException.
            /// </summary>
            private static LocalChange CreateDeletedFileOrFolderLocalChanges(DiffObject diffObject)
            {
                var syncObject = diffObject.SyncObject;
                return syncObject switch
                {
                    SyncFolder syncFolder => new LocalChange(null, null, null, syncFolder.Id.Yield()),
                    SyncFile syncFile => new LocalChange(null, null, syncFile.Id.Yield(), null),
                    _ => throw new InvalidOperationException($"Unexpected type of {nameof(SyncObject)}: {syncObject.GetType()}")
                };
            }
        }

        [DebuggerDisplay("Move: {Path}")]
        public sealed class Move : DiffRecord
        {
            /// <summary>
            /// Move keeps the object and path from before the move in Prev and PrevPath, alongside
            /// the new ones, and takes priority 2.
            /// </summary>
            public Move(DiffObject diffObject, RelativePath path, DiffObject prev, RelativePath prevPath)
                    : base(diffObject, path, 2, CreateCurrentFileOrFolderLocalChanges(diffObject))
            {
                prev.IsNotNull(nameof(prev));
                prevPath.IsNotNull(nameof(prevPath));

                Prev = prev;
                PrevPath = prevPath;
            }

            public DiffObject Prev { get; }
            public RelativePath PrevPath { get; }

            /// <summary>
            /// Besides the current object and path, a Move equals another only if both came from an
            /// equal previous object and the same previous path text.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || !GetType().Equals(obj.GetType()))
                {
                    return false;
                }

                var other = (Move)obj;
                if (!Object.Equals(other.Object))
                {
                    return false;
                }

                if (!Path.Value.Equals(other.Path.Value, StringComparison.Ordinal))
                {
                    return false;
                }

                if (!Prev.Equals(other.Prev))
                {
                    return false;
                }

                if (!PrevPath.Value.Equals(other.PrevPath.Value, StringComparison.Ordinal))
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode() => (GetType(), Object, Path.Value, Prev, PrevPath.Value).GetHashCode();

            /// <summary>
            /// Prev and PrevPath are carried over, so only the destination path changes.
            /// </summary>
            public override DiffRecord SetPath(RelativePath path)
                => new Move(Object, path, Prev, PrevPath);
        }

        [DebuggerDisplay("Modify: {Path}")]
        public sealed class Modify : DiffRecord
        {
            /// <summary>
            /// Modify keeps the earlier DiffObject in Prev, has no previous path, and takes
            /// priority 3, the highest value.
            /// </summary>
            public Modify(DiffObject diffObject, RelativePath path, DiffObject prev)
                    : base(diffObject, path, 3, CreateCurrentFileOrFolderLocalChanges(diffObject))
            {
                prev.IsNotNull(nameof(prev));

                Prev = prev;
            }

            public DiffObject Prev { get; }

            public override bool Equals(object obj)
            {
                if (obj == null || !GetType().Equals(obj.GetType()))
                {
                    return false;
                }

                var other = (Modify)obj;
                if (!Object.Equals(other.Object))
                {
                    return false;
                }

                if (!Path.Value.Equals(other.Path.Value, StringComparison.Ordinal))
                {
                    return false;
                }

                if (!Prev.Equals(other.Prev))
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode() => (GetType(), Object, Path.Value, Prev).GetHashCode();

            public override DiffRecord SetPath(RelativePath path)
                => new Modify(Object, path, Prev);
        }

        #endregion

        public DiffObject Object { get; }
        public RelativePath Path { get; }
        /// <summary>
        /// True only when the object is a SyncFile or a subclass of one; folders give false.
        /// </summary>
        public bool IsFileOperation => Object.SyncObject is SyncFile;
        public int ConflictResolutionPriority { get; }
        public ILocalChange LocalChanges { get; }

        /// <summary>
        /// Shared by Create, Move and Modify. A folder is wrapped with Yield into CurrentFolders
        /// (second argument) and a file into CurrentFiles (first argument). Any other SyncObject
        /// type throws InvalidOperationException.
        /// </summary>
        private static LocalChange CreateCurrentFileOrFolderLocalChanges(DiffObject diffObject)
        {
            var syncObject = diffObject.SyncObject;
            return syncObject switch
            {
                SyncFolder syncFolder => new LocalChange(null, syncFolder.Yield(), null, null),
                SyncFile syncFile => new LocalChange(syncFile.Yield(), null, null, null),
                _ => throw new InvalidOperationException($"Unexpected type of {nameof(SyncObject)}: {syncObject.GetType()}"),
            };
        }
    }

    /// <summary>
    /// Immutable set of four sequences: the files and folders that exist after a change, and the
    /// ids of files and folders that were removed.
    /// </summary>
    internal sealed class LocalChange : ILocalChange
    {
        public IEnumerable<SyncFile> CurrentFiles { get; }
        public IEnumerable<SyncObjectId> DeletedFiles { get; }
        public IEnumerable<SyncFolder> CurrentFolders { get; }
        public IEnumerable<SyncObjectId> DeletedFolders { get; }

        /// <summary>
        /// The argument order is files, folders, deletedFiles, deletedFolders, which differs from
        /// the property order. Each null argument becomes an empty sequence, so readers can
        /// enumerate all four without null checks. A deleted file, for example, passes (null, null,
        /// id, null) and ends up with three empty sequences.
        /// </summary>
        public LocalChange(IEnumerable<SyncFile> files, IEnumerable<SyncFolder> folders, IEnumerable<SyncObjectId> deletedFiles, IEnumerable<SyncObjectId> deletedFolders)
        {
            CurrentFiles = files ?? Enumerable.Empty<SyncFile>();
            CurrentFolders = folders ?? Enumerable.Empty<SyncFolder>();
            DeletedFiles = deletedFiles ?? Enumerable.Empty<SyncObjectId>();
            DeletedFolders = deletedFolders ?? Enumerable.Empty<SyncObjectId>();
        }
    }
}
