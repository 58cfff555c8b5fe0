/*
 * Renders a stored tree, or the tree of a stored commit, as indented text lines with box-drawing
 * branches for debugging. Each level reads the tree object from the store, writes one line per
 * entry with its type and a short hash prefix, and recurses into subfolders with a longer leader
 * string. The store reaches the recursion inside a small struct passed by reference.
 */
using System;
using System.Linq;
using System.Text;
using SyncEngine.Model.Store;
using static SyncEngine.SyncOperations;

namespace SyncEngine.Utilities
{
    // Utility methods for dumping and debugging tree objects and commits.
    public static class DumpTree
    {
        // Returns a formatted string representation of the tree and its subtrees.
        public static string Format(string hash, ISyncStoreActions store)
        {
            // The struct is fully set by assigning its only field, so it can be used without
            // calling new.
            DumpContext context;
            context.Store = store;
            return FormatTree(hash, string.Empty, ref context);
        }

        #region utilities

        private static string FormatTree(string hash, string leader, ref DumpContext context)
        {
            var oh = new ObjectHash(hash);
            var tree = context.Store.ReadObject<SyncStoreTree>(oh);
            var sb = new StringBuilder();
            // Folders are concatenated ahead of files, then OrderBy sorts the whole sequence by
            // name. Its stable sort keeps folders first only among entries with equal names. Each
            // entry is paired with its position.
            foreach (var (obj, index) in tree.Objects
                                             .Where(x => x.Type == TreeItemType.Tree)
                                             .Concat(tree.Objects.Where(x => x.Type == TreeItemType.File))
                                             .OrderBy(x => x.Name)
                                             .Select((x, i) => (x, i)))
            {
                var last = index == tree.Objects.Count - 1;
                // Names are padded to 32 minus the leader length, so the type column lines up at
                // every depth. At depth one, with leader "│ " of two characters, names pad to 30.
                sb.Append(leader)
                    .Append(last ? @"└ " : @"├ ")
                    .AppendLine($"{(obj.Type == TreeItemType.Tree ? "📁" : "📄")} " +
                                $"{obj.Name.PadRight(32 - leader.Length)} " +
                                $"{obj.Type} " +
                                $"{obj.Hash.Substring(0, 6)}");
                if (obj.Type == TreeItemType.Tree)
                {
                    // Children of the last entry get blank indentation, and the others get a
                    // vertical bar that continues the branch line past their descendants.
                    sb.Append(FormatTree(obj.Hash, leader + (last ? @"  " : @"│ "), ref context));
                }
            }

            return sb.ToString();
        }

        private struct DumpContext
        {
            public ISyncStoreActions Store;
        }

        #endregion utilities
    }


    public static class DumpCommit
    {
        // Returns the formatted string representation of the commit at the specified hash
        public static string Format(string hash, ISyncStoreActions store)
        {
            // A commit is shown by formatting the tree it points to; the commit's own fields do
            // not appear in the output.
            var oh = new ObjectHash(hash);
            var commit = store.ReadObject<SyncStoreCommit>(oh);
            return DumpTree.Format(commit.Tree, store);
        }
    }
}
