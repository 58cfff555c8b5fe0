using Melvitia.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts;
using Newtonsoft.Json.Linq;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncEngine
{
    #region Interfaces and Structs

    public sealed partial class SyncOperations : ISyncOperations
    {
        private static SyncStoreFile ReadFile(ISyncStoreReader storeReader, string name)
        {
            ObjectHash hash = new ObjectHash(name);
            if (storeReader.TryReadObject(hash, out SyncStoreFile file))
            {
                return file;
            }

            throw new InvalidOperationException($"Project store corrupt - cannot load file {name}");
        }

        /// <summary>
        /// Keys compare ignoring case, so two names that differ only in case make ToDictionary
        /// throw. A name missing from the store makes ReadFile throw.
        /// </summary>
        private static Dictionary<string, SyncStoreFile> ReadFiles(ISyncStoreReader storeReader, IEnumerable<string> names)
        {
            return names.ToDictionary(k => k, v => ReadFile(storeReader, v), StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// An interface for dealing with the result of a Sync Tree operation
        /// </summary>
        public interface ISyncTreesResponse
        {
            /// <summary>
            /// Any Diff Conflicts that were generated as a result of a sync
            /// </summary>
            IReadOnlyCollection<DiffConflict> Conflicts { get; }

            /// <summary>
            /// Changes that will be applied to remote from the initial
            /// commit hash provided
            /// </summary>
            IReadOnlyCollection<DiffRecord> ChangesToRemote { get; }

            /// <summary>
            /// Changes that will be applied to local from the initial
            /// commit hash provided
            /// </summary>
            IReadOnlyCollection<DiffRecord> ChangesToLocal { get; }

            /// <summary>
            /// Changes to be applied to the shared state, which records the last common point
            /// between local and remote.
            /// </summary>
            IReadOnlyCollection<DiffRecord> ChangesToShared { get; }

            /// <summary>
            /// Commit hashes identify the tree state each change set was calculated from, so a
            /// response only applies cleanly on top of those same states.
            /// </summary>
            string SharedStateCommitHash { get; }
            string RemoteStateCommitHash { get; }
            string LocalStateCommitHash { get; }
        }

        /// <summary>
        /// The root hash of a created tree and the ids of objects that could not be placed in it.
        /// </summary>
        public interface ICreateTreeResponse
        {
            IObjectHash TreeHash { get; }

            IReadOnlyCollection<SyncObjectId> OrphanedObjectIds { get; }
        }

        /// <summary>
        /// Adds to a tree creation result the ids of deletes that could not be placed in the
        /// updated tree.
        /// </summary>
        public interface ICreateUpdatedTreeResponse : ICreateTreeResponse
        {
            IReadOnlyCollection<SyncObjectId> OrphanedDeletes { get; }
        }

        /// <summary>
        /// A node of a loaded tree. ParentId is null only where the node has no parent entry, as at
        /// a root.
        /// </summary>
        internal interface ISyncTreeObject
        {
            string Name { get; }
            SyncObjectId Id { get; }
            SyncObjectId? ParentId { get; }
            string Hash { get; }
            string ParentHash { get; }
            ISyncStoreObject Object { get; }

            SyncObject ToSyncObject(ISyncStoreReader reader);

            /// <summary>
            /// The parent is passed in so the diff object can be built against its parent node as
            /// loaded.
            /// </summary>
            DiffObject ToDiffObject(ISyncTreeObject parent, ISyncStoreReader reader);
        }

        internal interface ITreeLoader
        {
            /// <summary>
            /// Loads the named tree from the store as a flat list of nodes; callers rebuild the
            /// hierarchy through ParentId.
            /// </summary>
            IList<ISyncTreeObject> LoadTrees(string tree, ISyncStoreReader storeReader);
        }

        #endregion
    }
}
