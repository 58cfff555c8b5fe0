using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>The reads of the stored subscriptions.</summary>
public interface ISubscriptionManagerStorageReadOnly
{
    IReadOnlyCollection<ISubscription> GetAll();

    ISubscription SingleOrDefault(string driveType, IFileSystemId folderId);

    ISubscription SingleOrDefault(IJobValueId jobValueId);

    bool Any(params SubscriptionState[] states);

    IReadOnlyDictionary<RelativePath, ISubscriptionFolder> GetSubscriptionFolders(string driveType, IEnumerable<RelativePath> paths);
}
