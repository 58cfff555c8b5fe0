using System;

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
    }
}
