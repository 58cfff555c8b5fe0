using System;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Receives a remote subscription's sync progress.</summary>
    public interface IRemoteFileSystemSubscriber
    {
        event EventHandler OnSyncComplete;

        void NotifyOfSyncStart(FileSystemId id, SubscriptionSyncReason reason);
    }
}
