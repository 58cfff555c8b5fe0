using System;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Process;

namespace CloudFileApi
{
    /// <summary>
    /// Updates the ILockTracker based on ProcessLifecycle events.
    /// </summary>
    public sealed class ProcessLifecycleLockUpdater : IDisposable
    {
        private readonly ILockTracker _lockTracker;

        private readonly IProcessManager _processManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessLifecycleLockUpdater"/> class.
        /// </summary>
        public ProcessLifecycleLockUpdater(IProcessManager processManager, ILockTracker lockTracker)
        {
            Autodesk.Extensions.Check.IsNotNull(processManager, nameof(processManager));
            Autodesk.Extensions.Check.IsNotNull(lockTracker, nameof(lockTracker));

            _processManager = processManager;
            _lockTracker = lockTracker;

            // Both handlers are attached here and detached only in Dispose, so an undisposed
            // instance stays reachable through these events.
            _lockTracker.LockStateRecalculated += LockTracker_LockStateRecalculated;
            // The handler name ends in Async but it runs synchronously on whatever thread raises
            // ProcessExited.
            _processManager.ProcessExited += ProcessManager_ProcessExitedAsync;
        }

        /// <summary>
        /// Free needed resources.
        /// </summary>
        public void Dispose()
        {
            // Detach in the same pairs as the constructor; Dispose can run more than once because
            // removing a detached handler does nothing.
            _lockTracker.LockStateRecalculated -= LockTracker_LockStateRecalculated;
            _processManager.ProcessExited -= ProcessManager_ProcessExitedAsync;
        }

        // The LockTracker has found a process that needs to
        // be added to the list of UnlockCandidates.
        // So add it to the ProcessManager so it will tell us
        // when to re-evaluate the locks on exit.
        private void LockTracker_LockStateRecalculated(object sender, LockStateEventArgs e)
        {
            foreach (ProcessInfo p in e.LockingProcesses)
            {
                // Every locking process is registered with the process manager, even if it has
                // already been added before.
                _processManager.Add(p.ProcessId);
            }
        }

        // The ProcessManager signifies that a process has exited.
        // Tell the ILockTracker to update the lock state for a particular process ID.
        private void ProcessManager_ProcessExitedAsync(object sender, ProcessEventArgs e)
        {
            // Only the exited process id is passed, so lock state is recalculated for that process
            // alone.
            _lockTracker.UpdateLocks(e.ProcessData.Id);
        }
    }
}
