/*
 * Builds a conflict resolution from a caller-supplied type, description and action list, setting
 * no local or remote change descriptions.
 */
using SyncEngine.Model;
using System.Collections.Generic;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    internal class TestConflictResolution : ConflictResolution
    {
        public TestConflictResolution(DiffConflict conflict, ConflictType type, string description, List<ConflictAction> actions)
            : base(type, conflict)
        {
            Description = description;
            ActionsList.AddRange(actions);
        }
    }
}
