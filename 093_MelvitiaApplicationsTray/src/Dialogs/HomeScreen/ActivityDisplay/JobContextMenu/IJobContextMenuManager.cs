using Melvitia.Core.JobCommands;
using System;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay.JobContextMenu
{
    internal interface IJobContextMenuManager
    {
        /// <summary>
        /// Performs a blanket read, giving you IJobContextMenuBuilder.
        /// Blanket read essentially means do not throw exceptions. No exceptions.
        /// </summary>
        /// <param name="jobUniqueId">The unique Guid of a job IDisplayJob</param>
        IJobContextMenuBuilder this[Guid jobUniqueId] { get; }

        /// <summary>
        /// Replaces the job's commands; their order is the menu order.
        /// </summary>
        void AddOrUpdate(Guid jobUniqueId, IReadOnlyList<IJobCommand> orderedJobCommands);

        /// <summary>
        /// False for a job whose commands are all hidden or that has none.
        /// </summary>
        bool HasVisibleCommands(Guid jobUniqueId);

        /// <summary>
        /// We need something to be able to totally reset the library. One use case is log off/logon by another user.
        /// </summary>
        void ResetInitialization();
    }
}
