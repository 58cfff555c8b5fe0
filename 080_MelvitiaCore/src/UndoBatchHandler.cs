/*
 * Collects undo records from jobs, grouped by the ISyncManipulator that owns them, then asks each
 * manipulator to undo its records in one batch call. Jobs fill the map by calling AddUndoInfo from
 * GatherBatchUndoData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal sealed class UndoBatchHandler : IUndoBatchHandler, IUndoBatchDataCollector
    {
        private readonly Dictionary<ISyncManipulator, List<DiffRecord>> _mapSyncManagerToDeleteFileUndo = new Dictionary<ISyncManipulator, List<DiffRecord>>();

        /// <summary>
        /// Returns true only when every batch reports success; a null or failed status sets false
        /// but does not stop the later batches. With no jobs or no records, the result is true.
        /// </summary>
        public async Task<bool> ExecuteBatchUndoAsync(IEnumerable<IJob> jobs)
        {
            foreach (var job in jobs)
            {
                if (job.UndoConfiguration != null)
                    job.UndoConfiguration.GatherBatchUndoData(this);
            }

            bool retVal = true;

            foreach (var localContentUndoMapping in _mapSyncManagerToDeleteFileUndo)
            {
                // Each manipulator receives its records in the order they were added.
                var deleteStatus = await localContentUndoMapping.Key.UndoLocalChangesBatchAsync(localContentUndoMapping.Value).ConfigureAwait(false);
                if (deleteStatus == null || !deleteStatus.Success)
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        public void AddUndoInfo(DiffRecord diffRecord, ISyncManipulator syncManipulator)
        {
            // The first record for a manipulator creates its list; later ones are appended to it.
            if (!_mapSyncManagerToDeleteFileUndo.TryGetValue(syncManipulator, out List<DiffRecord> deleteRecordList))
            {
                deleteRecordList = new List<DiffRecord>();
                _mapSyncManagerToDeleteFileUndo.Add(syncManipulator, deleteRecordList);
            }

            deleteRecordList.Add(diffRecord);
        }
    }
}
