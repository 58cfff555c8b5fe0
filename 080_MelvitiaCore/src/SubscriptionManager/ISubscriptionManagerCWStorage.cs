using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>The stored project subscriptions of the common workspace, keyed by project.</summary>
public interface ISubscriptionManagerCWStorage
{
    void AddOrUpdate(string hubId,
        string hubName,
        string hubWebUrl,
        string projectId,
        string projectName,
        string projectWebUrl,
        string collectionId,
        string rootFolderId,
        string fileSystemIdMetaData,
        string syncDbGuid,
        string localPath,
        string driveType,
        SubscriptionFlags flags);

    void Delete(string projectId);

    void Delete(string driveType, IFileSystemId folderId);

    bool Delete(IJobValueId jobValueId);

    IReadOnlyCollection<ISubscription> GetAll();

    void UpdateState(string projectId, SubscriptionState state);

    void UpdateState(string driveType, FileSystemId folderId, SubscriptionState state);

    void UpdateSyncToken(string projectId, string syncToken);

    bool Any(params SubscriptionState[] states);

    string GetProjectSyncDbGuid(string projectId);

    bool IsLocalPathTaken(string localPath, string projectId);

    ISubscription SingleOrDefault(string driveType, IFileSystemId folderId);

    ISubscription SingleOrDefault(IJobValueId jobValueId);

    void UpdateSyncTokenAndState(string driveType, FileSystemId folderId, string syncToken, SubscriptionState state);

    void UpdateAllProperties(string driveType, FileSystemId folderId, string syncToken, SubscriptionState state, IJobValueId jobValueId, bool hasLongPaths);

    void UpdateJobValueId(string driveType, FileSystemId folderId, IJobValueId jobValueId);

    IReadOnlyDictionary<RelativePath, ISubscriptionFolder> GetSubscriptionFolders(string driveType, IEnumerable<RelativePath> paths);

    string GetProjectIdByRootFolderId(string rootFolderId);

    IReadOnlyCollection<string> GetActiveProjectIds();

    IReadOnlyCollection<CWSubscribedProject> GetSubscribedProjects();
}
