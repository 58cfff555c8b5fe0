using System;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Whether a Cloud Files drive can sync now, and when that changes.
    /// </summary>
    internal interface ICloudFileConnectivityManager
    {
        bool CanSync { get; }

        event EventHandler<CanSyncStatusChangedEventArgs> CanSyncStatusChanged;
    }
}
