#nullable enable

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Common.IO;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

[assembly: InternalsVisibleTo("Melvitia.Server.Core.UnitTests.Providers")]

namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Interface to manage pending tasks for pending files.
    /// </summary>
    internal interface IPendingTasksManagerInternal : IPendingTasksManager
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="facilities">The facilities.</param>
        void Initialize(IDesktopConnectorServiceInternal service, IFacilities facilities);

        /// <summary>
        /// Adds an active pending task.
        /// </summary>
        /// <param name="windowHandle">The window handle for recursing system dialogs.</param>
        /// <param name="task">The pending task to add.</param>
        void AddPendingTask(IntPtr windowHandle, PendingTask task);
        
        /// <summary>
        /// Adds a failed pending task.
        /// </summary>
        /// <param name="task">The pending task to add.</param>
        void AddFailedTask(PendingTask task);

        /// <summary>
        /// Removes the task from the tracked tasks.
        /// </summary>
        /// <param name="task">The pending task to remove.</param>
        void RemovePendingTask(PendingTask task);

        /// <summary>
        /// Saves all the tasks to the internal config system.
        /// </summary>
        void SaveState();

        /// <summary>
        /// Informs the pending task manager that the hidden flag on the given Pending Task has changed.
        /// The pending task manager is responsible for persisting the change.
        /// </summary>
        /// <param name="task">The pending task whose hidden flag changed.</param>
        void TaskHiddenUpdated(PendingTask task);
        
        /// <summary>
        /// Gets the specific list of files to not sync due to being in a pending state
        /// </summary>
        HashSet<RelativePath> PotentialUploadListByProvider(Guid ProviderId, Guid currentlyRunningTaskId);

        /// <summary>
        /// Returns the list of RelativePaths which should not be synced because they are being
        /// saved by pending tasks.
        /// </summary>
        HashSet<RelativePath> PotentialUploadListFromLockingTasks();

        /// <summary>
        /// Gets the facilities on this pending task manager.
        /// </summary>
        IFacilities Facilities { get; }
    }
}
