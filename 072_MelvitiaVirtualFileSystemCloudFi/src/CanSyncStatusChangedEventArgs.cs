using System;

namespace Melvitia.VirtualFileSystem.CloudFileApi;

/// <summary>
/// Carries the new can-sync state; true makes the drive start a placeholder scan, false only
/// cancels one.
/// </summary>
public class CanSyncStatusChangedEventArgs : EventArgs
{
    /// <summary>
    /// Gets a value representing whether the drive can sync
    /// </summary>
    public bool CanSync { get; }

    public CanSyncStatusChangedEventArgs(bool canSync)
    {
        CanSync = canSync;
    }
}
