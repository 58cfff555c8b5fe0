using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;

namespace SyncEngine
{
    /// <summary>
    /// An index-based view of a tree for path queries.
    /// </summary>
    public interface ISyncTreeModel
    {
        /// <summary>
        /// Get all the names from the provided model index as root to index inclusive
        /// </summary>
        IEnumerable<string> GetNamesFromRootToIndex(int modelIndex);

        /// <summary>
        /// Gets a specified model index as an integer hash of it's object id.
        /// </summary>
        int? LookupObjectIdAsModelIndex(SyncObjectId permId);

        /// <summary>
        /// Evaluates if a tree or subtree contains a long path, with an optionally set max path length.
        /// </summary>
        bool HasLongPath(string pathRoot, string treeHash, int maxPathLength);

        /// <summary>
        /// Gets paths beyond the specified path length, starting from the specified subscription.
        /// </summary>
        IEnumerable<string> GetLongPaths(string pathRoot, string treeHash, int maxPathLength);

        /// <summary>
        /// Lists paths whose names end in whitespace.
        /// </summary>
        IEnumerable<string> GetTrailingWhitespacePaths(string pathRoot, string treeHash);
    }
}
