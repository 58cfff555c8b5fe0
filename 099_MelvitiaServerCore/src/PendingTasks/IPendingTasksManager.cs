#nullable enable

using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Interface to manage pending tasks for pending files.
    /// </summary>
    public interface IPendingTasksManager
    {
        /// <summary>
        /// Gets raised when a pending task is added.
        /// </summary>
        event EventHandler<PendingTasksEventArgs>? PendingTaskAdded;

        /// <summary>
        /// Gets raised when a pending task is removed.
        /// </summary>
        event EventHandler<PendingTasksEventArgs>? PendingTaskRemoved;
        
        /// <summary>
        /// Gets all the pending tasks, including those that are in pending, scheduled, failed, and currently running.
        /// </summary>
        /// <returns>
        /// A collection of all the pending tasks.
        /// </returns>
        IEnumerable<PendingTask> AllPendingTasks();

        /// <summary>
        /// Removes the pending tasks.
        /// </summary>
        /// <param name="tasks">The tasks to remove.</param>
        void RemovePendingTasks(IEnumerable<PendingTask> tasks);

        /// <summary>
        /// Applies the specified pending tasks, allowing user input if there are failures or files
        /// that need to be saved before going offline.
        /// </summary>
        /// <param name="windowHandle">The window handle to parent any necessary dialogs.</param>
        /// <param name="tasks">The pending tasks to apply.</param>
        void ApplyPendingTasks(IntPtr windowHandle, IEnumerable<PendingTask> tasks);

        /// <summary>
        /// Applies all auto pending tasks, not allowing any user input. Any failures will be put into the failure state.
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        void ApplyAutoPendingTasks(IntPtr windowHandle);

        /// <summary>
        /// Gets a value indicating whether the pending tasks manager has any pending tasks prior to initailization.
        /// These will be the tasks loaded from disk.
        /// </summary>
        bool HasTasksPriorToInitialization { get; }
    }
}
