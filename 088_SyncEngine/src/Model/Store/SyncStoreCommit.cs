using System;
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace SyncEngine.Model.Store
{
    /// <summary>
    /// A record to store a commit of a tree. Hold the hash reference to this record for use anywhere the commit is needed
    /// and just access the store with it to lookup the results.
    /// </summary>
    public sealed class SyncStoreCommit : ISyncStoreObject
    {
        /// <summary>
        /// Create a new commit record for versioning a series of changes in a tree.
        /// </summary>
        /// <param name="title">Name of the commit</param>
        /// <param name="prev">Parent commit hash</param>
        /// <param name="tree">Tree hash</param>
        public SyncStoreCommit(string title, string prev, string tree)
            : this(title, prev, tree, DateTime.Now)
        {
        }

        /// <summary>
        /// Title, prev and tree are stored without any check, so prev may be null or the root hash.
        /// </summary>
        [JsonConstructor]
        public SyncStoreCommit(string title, string prev, string tree, DateTime date)
        {
            Title = title;
            Prev = prev;
            Tree = tree;
            Date = date;
        }

        public string Title { get; }
        public string Prev { get; }
        public string Tree { get; }
        public DateTime Date { get; }

        /// <inheritdoc />
        public ISyncStoreObject Normalize() => this;

        /// <summary>
        /// Gets a value that is persisted as the root commit identifier into the store document.
        /// </summary>
        public static string CommitRootHash => "0000000000000000000000000000deadbeef0000000000000000000000000000";
    }
}
