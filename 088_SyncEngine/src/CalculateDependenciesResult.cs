using SyncEngine.Model;
using System.Collections.Generic;

namespace SyncEngine
{
    /// <summary>
    /// Calculate dependencies sync operation result
    /// </summary>
    public class CalculateDependenciesResult
    {
        /// <summary>
        /// The lists are kept as passed, not copied, so changes the caller makes to them later show
        /// through the read-only properties.
        /// </summary>
        public CalculateDependenciesResult(bool valid, List<DiffRecord> diffRecords, List<DiffRecord> RequiredParents,
            List<DiffRecord> changedSiblings)
        {
            // When false, the diff lists should not be applied.
            Valid = valid;
            DiffRecords = diffRecords;
            this.RequiredParents = RequiredParents;
            ChangedSiblings = changedSiblings;
        }

        /// <summary>
        /// Did the operation succeed
        /// </summary>
        public bool Valid { get; }

        /// <summary>
        /// Final list of diffs to apply for source tree
        /// </summary>
        public IReadOnlyCollection<DiffRecord> DiffRecords { get; }

        /// <summary>
        /// Parents required to apply changes
        /// </summary>
        public IReadOnlyCollection<DiffRecord> RequiredParents { get; }

        /// <summary>
        /// Changed siblings that require changing as a result of diff selection
        /// </summary>
        public IReadOnlyCollection<DiffRecord> ChangedSiblings { get; }
    }
}
