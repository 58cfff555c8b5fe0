using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using System.IO;

namespace SyncEngine
{
    /// <summary>
    /// Handles sync related operations
    /// </summary>
    public sealed partial class SyncOperations : ISyncOperations
    {
        /// <summary>
        /// Internal util class to manage temporary sync objects
        /// </summary>
        internal sealed class TemporarySyncObject
        {
            /// <summary>
            /// Original object that was transformed to temp
            /// </summary>
            public SyncObject OriginalObject { get; }

            /// <summary>
            /// Temp object transformed from original
            /// </summary>
            public SyncObject TempObject { get; }

            /// <summary>
            /// Path of original object
            /// </summary>
            public RelativePath OriginalPath { get; }

            /// <summary>
            /// Path of temp object
            /// </summary>
            public RelativePath TempPath { get; }

            public TemporarySyncObject(
                SyncObject originalObject,
                SyncObject tempObject,
                RelativePath originalPath,
                RelativePath tempPath)
            {
                OriginalObject = originalObject;
                TempObject = tempObject;
                OriginalPath = originalPath;
                TempPath = tempPath;
            }

            /// <summary>
            /// Creates a temporary copy of a SyncObject with a new path.
            /// Used when we need to perform operations on a file/folder
            /// without affecting the original version.
            /// </summary>
            /// <param name="src">Source object to copy</param>
            /// <param name="originalPath">Original path of the sync object</param>
            /// <returns>New SyncObject with temporary path</returns>
            public static TemporarySyncObject CreateTempNameSyncObject(SyncObject src, RelativePath originalPath)
            {
                // The temp copy keeps the source's own ParentId, so the object stays in its
                // current folder and only its name changes.
                return CreateTempNameSyncObject(src, src.ParentId, originalPath);
            }

            /// <summary>
            /// Creates a temporary copy of a SyncObject with a new path and new parent id.
            /// Used when we need to perform operations on a file/folder
            /// without affecting the original version.
            /// </summary>
            /// <param name="src">Source object to copy</param>
            /// <param name="parentId">New parentId for the temp object</param>
            /// <param name="originalPath">Original path of the sync object</param>
            /// <returns>New SyncObject with temporary path</returns>
            public static TemporarySyncObject CreateTempNameSyncObject(
                SyncObject src,
                SyncObjectId parentId,
                RelativePath originalPath)
            {
                // The temp name is the current Unix time in milliseconds, a hyphen, then the
                // original name. For example, 1700000000000 and "a.txt" give
                // "1700000000000-a.txt". Two calls in the same millisecond on the same name give
                // the same temp name.
                long tempTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                if (src is SyncFile srcFile)
                {
                    var tempName = $"{tempTime}-{srcFile.Name}";
                    var tempFile = new SyncFile(
                        srcFile.Id,
                        parentId,
                        srcFile.ProviderMetadata,
                        tempName,
                        srcFile.Size,
                        srcFile.Version,
                        srcFile.CreatedAt,
                        srcFile.ModifiedAt);
                    return new TemporarySyncObject(
                        originalObject: srcFile,
                        tempObject: tempFile,
                        originalPath: originalPath,
                        tempPath: new RelativePath(
                            CalculateNewPath(tempFile.Name)));
                }

                if (src is SyncFolder srcFolder)
                {
                    var tempName = $"{tempTime}-{srcFolder.Name}";
                    var tempFolder = new SyncFolder(
                        srcFolder.Id,
                        parentId,
                        srcFolder.ProviderMetadata,
                        tempName,
                        srcFolder.CreatedAt,
                        srcFolder.ModifiedAt);
                    return new TemporarySyncObject(
                        originalObject: srcFolder,
                        tempObject: tempFolder,
                        originalPath: originalPath,
                        tempPath: new RelativePath(
                            CalculateNewPath(tempFolder.Name)));
                }

                // Only SyncFile and SyncFolder can be renamed to a temp name. Any other SyncObject
                // subtype ends up here.
                throw new InvalidOperationException("SyncObject must be a SyncFolder or SyncFile");

                // This keeps every segment of originalPath except the last and puts newName in its
                // place. For example, "docs\sub\a.txt" with newName "123-a.txt" gives
                // "docs\sub\123-a.txt" when the separator is '\'. The split uses the platform
                // separator, so a path stored with the other separator counts as a single segment
                // and yields just newName.
                string CalculateNewPath(string newName)
                {
                    var parentDirs = originalPath.Value.Split(Path.DirectorySeparatorChar).ToList();
                    // If there's only one part (the name), return just the new name
                    if (parentDirs.Count <= 1)
                        return newName;
                    // Otherwise combine the parent directories with the new name
                    var parentPath = string.Join(Path.DirectorySeparatorChar.ToString(), parentDirs.Take(parentDirs.Count - 1));
                    return parentPath + Path.DirectorySeparatorChar + newName;
                }
            }
        }

        /// <summary>
        /// Internal helper class for managing move cycles in the sync tree.
        /// This class is a member of SyncOperations and has access to its private methods and fields.
        /// It encapsulates the logic for detecting and executing cycles in move operations.
        /// </summary>
        internal sealed partial class MoveCycle
        {
            /// <summary>
            /// Detect all the cycles in move operations
            /// </summary>
            public static List<MoveCycle> DetectCycles(IEnumerable<SyncEngine.Model.DiffRecord.Move> moves)
            {
                var cycles = new List<MoveCycle>();
                // Keys ignore case, so paths that differ only by case count as one node. When more
                // than one move shares a PrevPath, only the first one is kept and the rest play no
                // part in cycle detection.
                var pathToMove = moves
                    .GroupBy(m => m.PrevPath.Value, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                var visited = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var currentPath = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                // For each move, check if it's part of a cycle
                foreach (var move in moves.Where(move => !visited.Contains(move.PrevPath.Value)))
                {
                    // visited is shared across all start points, so each path is explored at most
                    // once over the whole call. currentPath holds only the chain being followed
                    // right now.
                    var cycleStart = DetectCycle(move.PrevPath.Value, pathToMove, visited, currentPath);

                    if (cycleStart != null)
                    {
                        // Found a cycle, trace back to find all moves in the cycle
                        var cycleMoves = new List<SyncEngine.Model.DiffRecord.Move>();
                        // This walks forward from the path where the cycle closed, along Path
                        // links, until it gets back to that path. It collects only the moves
                        // inside the loop, not any lead-in chain that reached it.
                        var cycleCurrentPath = cycleStart;
                        do
                        {
                            var currentMove = pathToMove[cycleCurrentPath];
                            cycleMoves.Add(currentMove);
                            cycleCurrentPath = currentMove.Path.Value;
                        } while (!string.Equals(cycleCurrentPath, cycleStart, StringComparison.OrdinalIgnoreCase));
                        
                        // Only add the cycle if we found at least 2 moves
                        // A valid cycle must have at least 2 moves that depend on each other
                        if (cycleMoves.Count > 1)
                        {
                            cycles.Add(new MoveCycle(cycleMoves));
                        }
                    }
                }
                
                return cycles;
            }

            /// <summary>
            /// Detects and returns the starting path of a cycle in a directed graph of moves.
            /// Uses depth-first search to identify cycles where a path eventually leads back to itself.
            /// </summary>
            /// <param name="start">Starting path for cycle detection.</param>
            /// <param name="pathToMove">Dictionary mapping paths to their corresponding moves.</param>
            /// <param name="visited">Tracks paths that have been fully processed.</param>
            /// <param name="currentPath">Tracks the current path being explored in DFS.</param>
            /// <returns>
            /// The starting path of the detected cycle, or null if no cycle is found.
            /// </returns>
            internal static string DetectCycle(
                string start,
                Dictionary<string, SyncEngine.Model.DiffRecord.Move> pathToMove,
                HashSet<string> visited,
                HashSet<string> currentPath)
            {
                // Reaching a path already on the current chain means the chain has looped back, so
                // this path is where the cycle closes.
                if (currentPath.Contains(start))
                {
                    // Found a cycle, return the starting point
                    return start;
                }

                // A path with no move leaving it ends the chain. A path already visited was
                // settled by an earlier walk, and reporting it again would duplicate a cycle.
                if (visited.Contains(start) || !pathToMove.ContainsKey(start))
                {
                    return null;
                }

                visited.Add(start);
                currentPath.Add(start);

                // Follow the next move in the path
                var nextPath = pathToMove[start].Path.Value;
                var result = DetectCycle(nextPath, pathToMove, visited, currentPath);

                // The path comes off the chain as the recursion unwinds, but it stays in visited.
                // Later walks that reach it return null rather than finding the same cycle again.
                currentPath.Remove(start);
                return result;
            }


            /// <summary>
            /// Order moves by path dependencies using an iterative DFS postorder.
            /// </summary>
            /// <param name="moves">Set of moves to order</param>
            /// <returns>Ordered list of moves based on dependencies</returns>
            private static List<SyncEngine.Model.DiffRecord.Move> OrderMovesByDependencies(IEnumerable<SyncEngine.Model.DiffRecord.Move> moves)
            {
                var workList = moves.ToList();
                var ordered = new List<SyncEngine.Model.DiffRecord.Move>();
                var visitedSet = new HashSet<SyncEngine.Model.DiffRecord.Move>();
                var visitingSet = new HashSet<SyncEngine.Model.DiffRecord.Move>();
                var dependencies = new Dictionary<SyncEngine.Model.DiffRecord.Move, List<SyncEngine.Model.DiffRecord.Move>>();

                // Build a fast PrevPath → Move lookup.
                var moveByPrevPath = workList
                    .GroupBy(m => m.PrevPath.Value, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

                foreach (var move in workList)
                {
                    dependencies[move] = new List<SyncEngine.Model.DiffRecord.Move>();
                    // A move depends on the move that currently occupies its target path. In a
                    // full cycle every move has exactly one dependency, so the walk below is a
                    // single chain.
                    if (moveByPrevPath.TryGetValue(move.Path.Value, out var target))
                        dependencies[move].Add(target);
                }

                // Iterative DFS using an explicit stack.
                // We simulate the recursive call stack with a manual push/pop loop.
                // A node is pushed once; when it's popped and all its deps are done it gets emitted.
                var stack = new Stack<SyncEngine.Model.DiffRecord.Move>();

                foreach (var root in workList)
                {
                    if (visitedSet.Contains(root)) continue;

                    stack.Push(root);

                    while (stack.Count > 0)
                    {
                        var node = stack.Peek();

                        // A node is marked visiting before its dependencies are pushed. Seeing it
                        // again on top of the stack therefore means its dependencies have been
                        // handled, and it can be emitted in postorder.
                        if (visitingSet.Contains(node))
                        {
                            // All deps have been pushed (and hopefully finished).
                            // Emit postorder: dependencies before the node itself.
                            stack.Pop();
                            if (!visitedSet.Contains(node))
                            {
                                visitedSet.Add(node);
                                ordered.Add(node);
                            }
                        }
                        else if (visitedSet.Contains(node))
                        {
                            // Already emitted via a different path — just discard.
                            stack.Pop();
                        }
                        else
                        {
                            // First visit: mark as "in progress" and push children.
                            visitingSet.Add(node);
                            var deps = dependencies[node];
                            // Push in reverse so we process in declaration order.
                            for (int i = deps.Count - 1; i >= 0; i--)
                            {
                                var dep = deps[i];
                                // A dependency that is already visiting is not pushed again. This
                                // is what ends the loop on a cycle instead of pushing forever.
                                if (!visitedSet.Contains(dep) && !visitingSet.Contains(dep))
                                    stack.Push(dep);
                            }
                        }
                    }
                }

                return ordered;
            }

            /// <summary>
            /// Execute the moves in the cycle
            /// Use temporary moves to avoid conflicts
            /// </summary>
            public List<SyncEngine.Model.DiffRecord.Move> ExecuteCycle(
                Dictionary<SyncObjectId, TemporarySyncObject> remappedSyncObjects)
            {
                var results = new List<SyncEngine.Model.DiffRecord.Move>();

                // Use generalised dependency-based ordering to preprocess moves
                var orderedMoves = OrderMovesByDependencies(_moves);

                // Validate the cycle order before processing
                if (!ValidateMoveCyclePreservesOriginalMoves(_moves, orderedMoves))
                {
                    // This rejects the ordering unless the check against the original moves
                    // passes. The cycle is then never rewritten from an ordering that failed it.
                    throw new InvalidOperationException("Cycle validation failed for a move cycle");
                }

                // Create a lookup for original paths
                var originalPathsLookup = _moves
                    .ToDictionary(m => m.Path.Value, m => m.Path, StringComparer.OrdinalIgnoreCase);

                // 1. Move first object to temp
                var first = orderedMoves[0];
                // The first ordered move is sent to a temp name inside its target folder. That
                // frees its source path so the next move in the chain can land there.
                var firstTempSyncObject = TemporarySyncObject.CreateTempNameSyncObject(
                        first.Object.SyncObject,
                        originalPath: first.Path);
                // The caller's dictionary records the temp rename against the object's id, so
                // later steps can map between the temp and the original object.
                remappedSyncObjects[first.Object.SyncObject.Id] = firstTempSyncObject;
                var firstTempObject = new SyncEngine.Model.DiffObject(
                    hash: first.Object.Hash,
                    parentHash: first.Object.ParentHash,
                    syncObject: firstTempSyncObject.TempObject,
                    parentSyncFolder: first.Object.ParentSyncFolder);
                results.Add(new SyncEngine.Model.DiffRecord.Move(
                    diffObject: firstTempObject,
                    path: firstTempSyncObject.TempPath,
                    prev: first.Prev,
                    prevPath: first.PrevPath));

                // 2. Traverse and change paths
                // Handle intermediate moves (from index 1 to n-1)
                for (int i = 1; i < orderedMoves.Count; i++)
                {
                    var current = orderedMoves[i];
                    // In a cycle, the move before this one in the order has a source path that is
                    // this move's target. This step moves the current object into the path the
                    // previous object just vacated.
                    var prevPath = originalPathsLookup[orderedMoves[i - 1].PrevPath.Value];

                    // Important: we need to construct a proper SyncObject with the NEW path name
                    // Don't just have a temp name with original path
                    var updatedSyncObject = CreateSyncObjectWithNewName(current.Object.SyncObject, prevPath);

                    // Create new object that keeps track of original target
                    var updatedObject = new SyncEngine.Model.DiffObject(
                        hash: current.Object.Hash,
                        parentHash: current.Object.ParentHash,
                        syncObject: updatedSyncObject,
                        parentSyncFolder: current.Object.ParentSyncFolder);

                    results.Add(new SyncEngine.Model.DiffRecord.Move(
                        diffObject: updatedObject,
                        path: prevPath,  // Target path 
                        prev: current.Prev,  // Original source path
                        prevPath: current.PrevPath  // Original source path
                    ));
                }

                // 3. Move from temp to the final location
                var targetPath = originalPathsLookup[orderedMoves[orderedMoves.Count - 1].PrevPath.Value];
                var lastSyncObject = CreateSyncObjectWithNewName(first.Object.SyncObject, targetPath);
                var lastObject = new SyncEngine.Model.DiffObject(
                    hash: first.Object.Hash,
                    parentHash: first.Object.ParentHash,
                    syncObject: lastSyncObject,
                    parentSyncFolder: first.Object.ParentSyncFolder);

                // Prev and PrevPath point at the temp object, not the original source, because
                // that is where the first object sits after step 1.
                results.Add(new SyncEngine.Model.DiffRecord.Move(
                    diffObject: lastObject,
                    path: targetPath,
                    prev: firstTempObject,
                    prevPath: firstTempSyncObject.TempPath));

                // Validate the final move results
                if (!ValidateMoveCyclePreservesOriginalMoves(_moves, results))
                {
                    throw new InvalidOperationException("Cycle validation failed for a move cycle");
                }
                return results;
            }
        }

        private static partial class SyncTreesInternal
        {
            public static void ProcessObjectDeleteConflict(Dictionary<SyncObjectId, List<SyncEngine.Model.DiffRecord>> leftChanges,
                HashSet<SyncObjectId> leftDeletes, Dictionary<SyncObjectId, List<SyncEngine.Model.DiffRecord>> rightChanges,
                Func<SyncEngine.Model.DiffRecord, SyncEngine.Model.DiffRecord, SyncEngine.Model.DiffConflict> makeConflict,
                List<SyncEngine.Model.DiffConflict> conflicts, HashSet<SyncObjectId> conflictingIds)
            {
                // 1. Left has a "delete" for X, but right is changing X -> conflict "deleted" on left
                foreach (var rightObject in rightChanges.Values
                             .SelectMany(x => x)  // Flatten the nested lists
                             .Where(x => x is not SyncEngine.Model.DiffRecord.Delete)
                             .Where(x => leftDeletes.Contains(x.Object.SyncObject.Id)))
                {
                    conflictingIds.Add(rightObject.Object.SyncObject.Id);

                    // Find the corresponding left change for this right object
                    var leftRecords = leftChanges[rightObject.Object.SyncObject.Id];
                    // This takes the left side's first record for the id as the conflict's left
                    // side. The id is in leftDeletes, so leftChanges is expected to hold an entry
                    // for it, and the indexer throws if it does not.
                    conflicts.Add(makeConflict(leftRecords[0], rightObject)); // leftRecords[0] is typically the delete
                }
            }

            public static void ProcessParentDeleteConflict(
                Dictionary<SyncObjectId, List<SyncEngine.Model.DiffRecord>> leftChanges,
                HashSet<SyncObjectId> leftDeletes,
                Dictionary<SyncObjectId, List<SyncEngine.Model.DiffRecord>> rightChanges,
                Func<SyncEngine.Model.DiffRecord, SyncEngine.Model.DiffRecord, SyncEngine.Model.DiffConflict> makeConflict,
                List<SyncEngine.Model.DiffConflict> conflicts,
                HashSet<SyncObjectId> conflictingIds)
            {
                // 2. Left deletes parent, right modifies child => conflict "parent deleted"
                foreach (var rightObject in rightChanges.Values
                             .SelectMany(x => x)  // Flatten the nested lists
                             .Where(x => x is not SyncEngine.Model.DiffRecord.Delete)
                             .Where(x => leftDeletes.Contains(x.Object.SyncObject.ParentId)))
                {
                    conflictingIds.Add(rightObject.Object.SyncObject.Id);
                    SyncObjectId parentId = rightObject.Object.SyncObject.ParentId;
                    // This climbs the deleted ancestors on the left, raising one conflict per
                    // deleted ancestor. It stops at the first parent that was not deleted.
                    while (leftDeletes.Contains(parentId))
                    {
                        conflictingIds.Add(parentId);
                        // First() throws if an id is in leftDeletes but its left records hold no
                        // Delete.
                        var leftDelete = leftChanges[parentId].OfType<SyncEngine.Model.DiffRecord.Delete>().First();
                        conflicts.Add(makeConflict(leftDelete, rightObject));
                        parentId = leftDelete.Object.SyncObject.ParentId;
                    }
                }
            }

            public static void ProcessObjectIdConflict(
                Dictionary<SyncObjectId, List<SyncEngine.Model.DiffRecord>> leftChanges,
                Dictionary<SyncObjectId, List<SyncEngine.Model.DiffRecord>> rightChanges,
                Func<SyncEngine.Model.DiffRecord, SyncEngine.Model.DiffRecord, SyncEngine.Model.DiffConflict> makeConflict,
                List<SyncEngine.Model.DiffConflict> conflicts,
                HashSet<SyncObjectId> conflictingIds)
            {
                // 3. Both left & right have a "Move" or "Modify" for the same ID => conflict
                foreach (var (leftRecords, rightRecords) in
                         leftChanges
                             .Where(x => !conflictingIds.Contains(x.Key))
                             .Join(
                                 inner: rightChanges,
                                 outerKeySelector: x => x.Key,
                                 innerKeySelector: x => x.Key,
                                 resultSelector: (x, y) => (x, y)))
                {
                    // If left and right both "Move" => check if the name is the same or the parent is the same
                    // If not => conflict
                    var leftMove = leftRecords.Value.OfType<SyncEngine.Model.DiffRecord.Move>().FirstOrDefault();
                    var rightMove = rightRecords.Value.OfType<SyncEngine.Model.DiffRecord.Move>().FirstOrDefault();

                    if (leftMove != null && rightMove != null)
                    {
                        // Compare differences with both known previous states
                        var leftDiffs = SyncEngine.Model.SyncObject.Diff(leftMove.Object.SyncObject, leftMove.Prev.SyncObject);
                        var rightDiffs = SyncEngine.Model.SyncObject.Diff(rightMove.Object.SyncObject, rightMove.Prev.SyncObject);

                        // A name conflict needs both sides to have changed the name, and to
                        // different values. If both renamed it to the same name, that is not a
                        // conflict.
                        var intersection = rightDiffs & leftDiffs;
                        // Flag conflict only if a real, non-trivial overlap exists.
                        bool hasConflict = intersection.HasFlag(SyncEngine.Model.SyncObject.ChangedFields.Name) &&
                            leftMove.Object.SyncObject.Name != rightMove.Object.SyncObject.Name;

                        // Parent-id conflicts occur when both moved to different parents
                        if (leftMove.Object.SyncObject.ParentId != leftMove.Prev.SyncObject.ParentId &&
                            rightMove.Object.SyncObject.ParentId != rightMove.Prev.SyncObject.ParentId &&
                            leftMove.Object.SyncObject.ParentId != rightMove.Object.SyncObject.ParentId)
                        {
                            hasConflict = true;
                        }

                        if (hasConflict)
                        {
                            conflicts.Add(makeConflict(leftMove, rightMove));
                            conflictingIds.Add(leftRecords.Key);
                        }
                    }

                    // 4. Or if left and right both "Modify" => conflict
                    var leftModify = leftRecords.Value.OfType<SyncEngine.Model.DiffRecord.Modify>().FirstOrDefault();
                    var rightModify = rightRecords.Value.OfType<SyncEngine.Model.DiffRecord.Modify>().FirstOrDefault();
                    if (leftModify != null && rightModify != null)
                    {
                        conflicts.Add(makeConflict(leftModify, rightModify));
                        conflictingIds.Add(leftRecords.Key);
                    }
                }
            }
        }
    }
}
