using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SyncScheduler
{
    /// <summary>Told when a synced folder changed, so its next sync is brought forward.</summary>
    internal interface ISyncSchedulerActivityTracker
    {
        void OnSyncFolderUpdated(string driveType, IFileSystemId syncFolderId);
    }
}
