using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// Captures the failed to mount event details, see <see cref="IDriveMountFailedEventArgs" />
    /// </summary>
    internal class DriveMountFailedEventArgs : IDriveMountFailedEventArgs
    {
        public DriveMountFailedEventArgs()
        {
        }
    }

    /// <summary>
    /// The mount failed due to inability to register the drive, either because it
    /// already exists or there aren't enough drives left to remap
    /// </summary>
    internal sealed class DriveMountFailedUnableToRegisterDriveArgs : IDriveMountFailedEventArgs, IDriveMountFailedUnableToRegisterDriveArgs
    {
        public DriveMountFailedUnableToRegisterDriveArgs()
        {
        }
    }
}
