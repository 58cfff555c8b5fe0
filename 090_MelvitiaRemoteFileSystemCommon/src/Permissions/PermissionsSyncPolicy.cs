using System;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Common.Permissions
{
    /// <summary>
    /// Permissions are fetched on a subscription's first sync and on every sync that starts the
    /// subscription over (reset, resubscribe, new token...); on ordinary syncs only once the interval has
    /// passed since they were last fetched.
    /// </summary>
    internal sealed class PermissionsSyncPolicy : IPermissionsSyncPolicy
    {
        private readonly TimeSpan _interval;
        private DateTime? _lastSynced;

        public PermissionsSyncPolicy(TimeSpan interval)
        {
            _interval = interval;
        }

        public bool ShouldSyncPermissions(SubscriptionSyncReason syncReason, DateTime utcNow)
        {
            if (syncReason != SubscriptionSyncReason.Normal && syncReason != SubscriptionSyncReason.IncrementalUpdate)
            {
                return true;
            }

            var last = _lastSynced;
            return last == null || utcNow - last.Value >= _interval;
        }

        public void RecordPermissionsSynced(DateTime utcNow)
        {
            _lastSynced = utcNow;
        }
    }
}
