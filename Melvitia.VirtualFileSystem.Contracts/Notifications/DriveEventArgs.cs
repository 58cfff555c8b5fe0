using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.VirtualFileSystem.Contracts.Notifications
{
    /// <summary>A drive was mounted, started, dismounted or shut down.</summary>
    public sealed class DriveEventArgs : EventArgs
    {
        public DriveEventArgs(IMountedDrive drive)
        {
            Drive = drive;
        }

        public IMountedDrive Drive { get; }

        /// <summary>
        /// Work that handlers start while the event runs; the sender waits for all of it before it
        /// goes on (starting or unmounting the drive).
        /// </summary>
        public IList<Task> DependentTasks { get; } = new List<Task>();

        /// <summary>Adds work the sender waits for.</summary>
        public void AddDependentTask(Task task) => DependentTasks.Add(task);
    }
}
