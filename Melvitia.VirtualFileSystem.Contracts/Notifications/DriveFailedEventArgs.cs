using System;

namespace Melvitia.VirtualFileSystem.Contracts.Notifications
{
    /// <summary>Mounting or dismounting a drive failed.</summary>
    public sealed class DriveFailedEventArgs : EventArgs
    {
        public DriveFailedEventArgs(IMountedDrive drive, Exception exception)
        {
            Drive = drive;
            Exception = exception;
        }

        public IMountedDrive Drive { get; }

        public Exception Exception { get; }
    }
}
