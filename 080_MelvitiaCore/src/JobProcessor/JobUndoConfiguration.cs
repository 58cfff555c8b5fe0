/*
 * Wraps two delegates supplied at construction. UndoAsync runs the undo delegate and returns its
 * task, and GatherBatchUndoData passes a collector to the gathering delegate.
 */
using System;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;

namespace Melvitia.Core.JobProcessor
{
    sealed class JobUndoConfiguration : IJobUndoConfiguration
    {
        readonly Func<Task<bool>> _undoAction;
        readonly Action<IUndoBatchDataCollector> _gatherBatchUndoDataAction;

        internal JobUndoConfiguration(Func<Task<bool>> undoAction, Action<IUndoBatchDataCollector> gatherBatchUndoDataAction)
        {
            Check.IsNotNull(undoAction, nameof(undoAction));
            Check.IsNotNull(gatherBatchUndoDataAction, nameof(gatherBatchUndoDataAction));

            _undoAction = undoAction;
            _gatherBatchUndoDataAction = gatherBatchUndoDataAction;
        }

        public Task<bool> UndoAsync()
        {
            return _undoAction();
        }

        /// <summary>
        /// Implemented explicitly, so it can be called only through IJobUndoConfiguration. The
        /// collector is checked for null before the delegate runs.
        /// </summary>
        void IJobUndoConfiguration.GatherBatchUndoData(IUndoBatchDataCollector undoBatchDataCollector)
        {
            Check.IsNotNull(undoBatchDataCollector, nameof(undoBatchDataCollector));
            _gatherBatchUndoDataAction(undoBatchDataCollector);
        }
    }
}
