/*
 * Holds diff records in their computed order together with groups of records resolved as cycles.
 * The constructor rejects null lists and stores the given lists without copying.
 */
using System.Collections.Generic;
using SyncEngine.Model;
using Autodesk.Extensions; 

namespace SyncEngine
{
    public class OverlappingRecordsResult
    {
        public List<DiffRecord> OrderedRecords { get; }
        public List<List<DiffRecord>> ResolvedCycles { get; }

        public OverlappingRecordsResult(List<DiffRecord> orderedRecords, List<List<DiffRecord>> resolvedCycles)
        {
            Check.IsNotNull(orderedRecords, nameof(orderedRecords));
            Check.IsNotNull(resolvedCycles, nameof(resolvedCycles));

            OrderedRecords = orderedRecords;
            ResolvedCycles = resolvedCycles;
        }
    }
}
