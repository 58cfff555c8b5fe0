/*
 * Gathers undo information for a diff record together with its sync manipulator.
 */
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal interface IUndoBatchDataCollector
    {
        void AddUndoInfo(DiffRecord diffRecord, ISyncManipulator syncManipulator);
    }
}
