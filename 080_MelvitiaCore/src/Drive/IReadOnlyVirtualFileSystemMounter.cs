using System;
using Melvitia.VirtualFileSystem.Contracts.Notifications;

namespace Melvitia.Core.Drive
{
    /// <summary>The mount and dismount failures of drives, for listeners that change nothing.</summary>
    public interface IReadOnlyVirtualFileSystemMounter
    {
        event EventHandler<DriveFailedEventArgs>? DriveMountingFailed;

        event EventHandler<DriveFailedEventArgs>? DriveDismountingFailed;
    }
}
