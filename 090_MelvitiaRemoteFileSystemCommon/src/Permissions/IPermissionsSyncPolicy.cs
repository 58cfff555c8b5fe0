using System;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Common.Permissions
{
    /// <summary>
    /// Decides, for one subscription's sync client, whether a sync also fetches the folder permissions.
    /// </summary>
    public interface IPermissionsSyncPolicy
    {
        bool ShouldSyncPermissions(SubscriptionSyncReason syncReason, DateTime utcNow);

        /// <summary>Notes that the permissions were fetched (and kept) at <paramref name="utcNow"/>.</summary>
        void RecordPermissionsSynced(DateTime utcNow);
    }
}
