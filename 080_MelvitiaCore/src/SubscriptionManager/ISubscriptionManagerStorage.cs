using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>The stored subscriptions, with their writes.</summary>
public interface ISubscriptionManagerStorage : ISubscriptionManagerStorageReadOnly
{
    bool AddOrUpdate(ISubscription subscription);

    void UpdateState(string driveType, FileSystemId folderId, SubscriptionState state);

    void UpdateSyncTokenAndState(string driveType, FileSystemId folderId, string syncToken, SubscriptionState state);

    void UpdateJobValueId(string driveType, FileSystemId folderId, IJobValueId jobValueId);

    void UpdateAllProperties(string driveType, FileSystemId folderId, string syncToken, SubscriptionState state, IJobValueId jobValueId, bool hasLongPaths);

    bool Delete(string driveType, IFileSystemId folderId);

    bool Delete(IJobValueId jobValueId);
}
