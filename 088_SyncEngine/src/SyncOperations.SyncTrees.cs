using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Melvitia.FileSystem.Common.Contracts;

using SyncEngine.Model;

namespace SyncEngine
{
	public sealed partial class SyncOperations : ISyncOperations
	{
		/// <remarks>
		/// * Child objects that are removed when `Local` adds a child object with the same name are omitted due to treating the latter as a modification.
		/// * Child objects that are removed when `Remote` adds a child object with the same name are omitted due to treating the latter as a modification.
		/// * `Remote` objects that are deleted and recreated by `Local` are treated as a modification.
		/// </remarks>
		public ISyncTreesResponse SyncTrees(
			SyncTreesRequest request, ISyncStoreReader storeReader)
		{
			// One cached store serves both diffs below and is disposed when the method returns, so
			// it must not escape into the response.
			using var storeActions = new ReadOnlyCachedSyncStoreActions(storeReader);
			// Calculate change list: `Shared` -> `Local`
			// (local changes: `Local` diffs against `Shared`).
			var localDiffCommitShared = DiffCommit(request.SharedStateCommitHash, request.LocalStateCommitHash, storeActions);

			// Calculate change list: `Shared` -> `Remote`
			// (remote changes: `Remote` diffs against `Shared`).
			var remoteDiffCommitShared = DiffCommit(request.SharedStateCommitHash, request.RemoteStateCommitHash, storeActions);

			// Store sets of remote and local deleted object IDs as they require special consideration.
			var remoteDeletedObjects = new HashSet<SyncObjectId>(
				localDiffCommitShared.OfType<DiffRecord.Delete>()
					.Select(x => x.Object.SyncObject.Id));
			var localDeletedObjects = new HashSet<SyncObjectId>(
				remoteDiffCommitShared.OfType<DiffRecord.Delete>()
					.Select(x => x.Object.SyncObject.Id));


			// Create dictionary keyed by object ID to identify changes to objects in each set of changes
			// This will prove useful for object specific analysis whilst iterating over the sets of changes.
			var localChangesObjectHashMap = localDiffCommitShared
				.GroupBy(key => key.Object.SyncObject.Id)
				.ToDictionary(k => k.Key, v => v.ToList());
			var remoteChangesObjectHashMap = remoteDiffCommitShared
				.GroupBy(key => key.Object.SyncObject.Id)
				.ToDictionary(k => k.Key, v => v.ToList());

			// Create dictionary keyed by parent ID to identify changes to objects with parents in each set of changes
			// This will prove useful for parent specific analysis whilst iterating over the sets of changes.
			var localChangesParentHashMap = localDiffCommitShared
				.Where(x => !(x is DiffRecord.Delete))
				.GroupBy(key => key.Object.SyncObject.ParentId)
				.ToDictionary(k => k.Key, v => v.ToList());
			// Deletes are excluded from the parent maps, so only surviving or added children are
			// found when marking children of a conflicted parent.
			var remoteChangesParentHashMap = remoteDiffCommitShared
				.Where(x => !(x is DiffRecord.Delete))
				.GroupBy(key => key.Object.SyncObject.ParentId)
				.ToDictionary(k => k.Key, v => v.ToList());

			// Both collections accumulate across all passes. An object recorded by an earlier pass
			// is therefore already present in `conflictedObjectIds` when later passes run.
			var conflicts = new List<DiffConflict>();
			var conflictedObjectIds = new HashSet<SyncObjectId>();

			// N.B. `DiffResult` is relative to `Shared` state. So if only `Local` makes a change to a file, it should
			//     become `Modify` in `Local`, and `Remote` remains unchanged. This is why passing local and remote
			//     argument is necessary.

			// Resolve object specific conflicts for actions applied to an object that has been deleted in the other branch
			// - Modify vs Delete conflict:
			// - - Local modifies or renames an object that has been deleted in Remote
			// - - Remote modifies or renames an object that has been deleted in Local
			SyncTreesInternal.ProcessObjectDeleteConflict(
				localChangesObjectHashMap, remoteDeletedObjects, remoteChangesObjectHashMap,
				(local, remote) => new DiffConflict(local, remote),
				conflicts, conflictedObjectIds);
			// The lambda parameters are named for the first map passed in, so the factory swaps
			// them to keep DiffConflict's constructor always receiving (local, remote).
			SyncTreesInternal.ProcessObjectDeleteConflict(
				remoteChangesObjectHashMap, localDeletedObjects, localChangesObjectHashMap,
				(remote, local) => new DiffConflict(local, remote),
				conflicts, conflictedObjectIds);

			// Resolve edge-case conflicts for actions involving objects in their parent objects that have been deleted in the other branch
			SyncTreesInternal.ProcessParentDeleteConflict(
				localChangesObjectHashMap, remoteDeletedObjects, remoteChangesObjectHashMap,
				(local, remote) => new DiffConflict(local, remote),
				conflicts, conflictedObjectIds);
			SyncTreesInternal.ProcessParentDeleteConflict(
				remoteChangesObjectHashMap, localDeletedObjects, localChangesObjectHashMap,
				(remote, local) => new DiffConflict(local, remote),
				conflicts, conflictedObjectIds);

			// Resolve object specific conflicts for actions applied to the same object
			SyncTreesInternal.ProcessObjectIdConflict(
				localChangesObjectHashMap, remoteChangesObjectHashMap,
				(local, remote) => new DiffConflict(local, remote),
				conflicts, conflictedObjectIds);

			// Resolve object specific conflicts for actions applied to the same object with the same name
			SyncTreesInternal.ProcessObjectNameConflict(
				localChangesObjectHashMap, remoteChangesObjectHashMap,
				(local, remote) => new DiffConflict(local, remote),
				conflicts, conflictedObjectIds);

			// Process parent conflicts
			foreach (var conflict in conflicts.ToList())
			{
				// Iterate over a snapshot because MarkChildrenInConflict appends to `conflicts`;
				// enumerating the live list would throw once it grows. Child conflicts added here
				// are not expanded again in this pass.
				SyncTreesInternal.MarkChildrenInConflict(
					conflict.Local.Object.SyncObject.Id, localChangesParentHashMap,
					conflict.Remote,
					(local, remote) => new DiffConflict(local, remote),
					conflicts, conflictedObjectIds);

				SyncTreesInternal.MarkChildrenInConflict(
					conflict.Remote.Object.SyncObject.Id, remoteChangesParentHashMap,
					conflict.Local,
					(remote, local) => new DiffConflict(local, remote),
					conflicts, conflictedObjectIds);
			}

			// Remove all objects that are in conflict
			foreach (var conflicted in conflictedObjectIds)
			{
				// Removal waits until every conflict pass has run, because the passes above still
				// need the conflicted records in these maps to pair and mark objects.
				remoteChangesObjectHashMap.Remove(conflicted);
				localChangesObjectHashMap.Remove(conflicted);
			}

			// Flatten lists from dictionary keyed object's into list
			var remoteChanges = remoteChangesObjectHashMap.Values
				.SelectMany(x => x).ToList();
			var localChanges = localChangesObjectHashMap.Values
				.SelectMany(x => x).ToList();

			// Exclude changes that both `Remote` and `Local` made identically; they only need to be applied to `Shared`.
			var diffRecordEqualityComparer = new SyncTreesInternal.DiffRecordEqualityComparer();
			// Intersect yields each matching record once under the comparer. RemoveAll then drops
			// every equal record from both sides, duplicates included, so identical changes go
			// only to `Shared`.
			var changesToShared = remoteChanges.Intersect(localChanges, diffRecordEqualityComparer).ToList();
			if (changesToShared.Any())
			{
				remoteChanges.RemoveAll(x => changesToShared.Contains(x, diffRecordEqualityComparer));
				localChanges.RemoveAll(x => changesToShared.Contains(x, diffRecordEqualityComparer));
			}

			// Group conflicts by path and make the highest priority conflict of each group depend on the rest
			PrioritizeConflicts(ref conflicts);

			// N.B.! We are only transferring the DIFF.
			// - Our goal is to get `Local` into `Shared` state, preserving history where possible.
			//   Our goal is NOT to move objects from one tree to the other, include ALL changes not applicable to our tree.
			// - As such, we are only interested in `Shared` <-> `Local` changes (partitioned into consumable collections).
			return new SyncTreesResponse(
				conflicts.Distinct(new SyncTreesInternal.DiffConflictEqualityComparer()).ToList(),
				localChanges,
				request.RemoteStateCommitHash,
				remoteChanges,
				request.LocalStateCommitHash,
				changesToShared.Distinct(diffRecordEqualityComparer).ToList(),
				request.SharedStateCommitHash);
		}

		/// <summary>
		/// Conflicts are grouped by the exact (local path, remote path) pair. Only the winner of
		/// each group stays in the list; the rest hang off it as dependents.
		/// </summary>
		internal static void PrioritizeConflicts(ref List<DiffConflict> conflicts)
		{
			var conflictMap = new Dictionary<(string localPath, string remotePath), List<DiffConflict>>();
			foreach (var conflict in conflicts)
			{
				var localPath = conflict.Local.Path.Value;
				var remotePath = conflict.Remote.Path.Value;
				if (!conflictMap.ContainsKey((localPath, remotePath)))
				{
					conflictMap[(localPath, remotePath)] = new List<DiffConflict>();
				}

				conflictMap[(localPath, remotePath)].Add(conflict);
			}

			foreach (var conflictGroup in conflictMap.Values)
			{
				// The lowest numeric ConflictType wins, and ties go to the lowest
				// Local.ConflictResolutionPriority. For example, a group with types 2, 0 and 1
				// keeps the type-0 conflict. First cannot throw because every group holds at least
				// one conflict.
				var highestPriorityConflict = conflictGroup
					.OrderBy(c => (int)c.ConflictType)
					.ThenBy(c => c.Local.ConflictResolutionPriority)
					.First();

				// Dependents are ordered by ConflictType only, so among equal types their original
				// list order is kept.
				var minorPriorityConflicts = conflictGroup
					.Where(c => c != highestPriorityConflict)
					.OrderBy(c => (int)c.ConflictType)
					.ToList();

				highestPriorityConflict.AddDependentConflicts(minorPriorityConflicts);
				foreach (var conflict in minorPriorityConflicts)
				{
					// The grouping above has already finished, so removing from `conflicts` here
					// does not disturb any enumeration in progress.
					conflicts.Remove(conflict);
				}
			}
		}
	}
}
