/*
 * Pairs a local and a remote DiffRecord for the same item and classifies the clash once, in the
 * constructor, into a ConflictType that never changes afterwards. A conflict can also hold other
 * conflicts as dependents. Only code in the same assembly can add to or clear that list. Other
 * callers see it read-only through DependentConflicts.
 */
using System.Collections.Generic;

namespace SyncEngine.Model
{
    public class DiffConflict : IDiffConflict
    {
        public DiffConflict(DiffRecord local, DiffRecord remote)
        {
            Local = local;
            Remote = remote;
            _dependentConflicts = new List<DiffConflict>();

            // The checks run in order and the first match wins, so a remote Delete outranks a
            // local one. Both sides deleting gives RemoteDelete, and so does a local Modify with a
            // remote Delete.
            if (local is DiffRecord.Modify && remote is DiffRecord.Modify)
            {
                ConflictType = ConflictType.Update;
            }
            else if (remote is DiffRecord.Delete)
            {
                ConflictType = ConflictType.RemoteDelete;
            }
            else if (local is DiffRecord.Delete)
            {
                ConflictType = ConflictType.LocalDelete;
            }
            else if (local is DiffRecord.Move && remote is DiffRecord.Move)
            {
                ConflictType = ConflictType.MoveRename;
            }
            else if (local.Path.Equals(remote.Path) && (local.Object.SyncObject.Id != remote.Object.SyncObject.Id))
            {
                ConflictType = ConflictType.Name;
            }
            else
            {
                ConflictType = ConflictType.Unknown;
            }
        }

        public DiffRecord Local { get; }
        IDiffRecord IDiffConflict.Local => Local;

        public DiffRecord Remote { get; }
        IDiffRecord IDiffConflict.Remote => Remote;

        public ConflictType ConflictType { get; }

        private readonly List<DiffConflict> _dependentConflicts;
        public IEnumerable<DiffConflict> DependentConflicts => _dependentConflicts;

        internal void AddDependentConflict(DiffConflict conflict)
        {
            _dependentConflicts.Add(conflict);
        }

        internal void AddDependentConflicts(IEnumerable<DiffConflict> conflicts)
        {
            _dependentConflicts.AddRange(conflicts);
        }

        internal void ClearDependentConflicts()
        {
            _dependentConflicts.Clear();
        }
    }
}
