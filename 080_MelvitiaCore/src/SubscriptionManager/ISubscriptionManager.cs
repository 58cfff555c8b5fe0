using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using CommonWorkspaceProjectProvider = Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>The project subscriptions of the drives: what is subscribed, and the changes to it.</summary>
public interface ISubscriptionManager : IReadOnlySubscriptionManager
{
    event EventHandler<SubscriptionInitializationEventArgs>? OnSubscriptionInitializationStarted;

    event EventHandler? SubscriptionInitializationEnded;

    event EventHandler<SubscriptionProcessingEventArgs>? SubscriptionProcessing;

    event EventHandler<SubscriptionProcessedEventArgs>? SubscriptionProcessed;

    event EventHandler<SubscriptionFolderEventArgs>? SubscriptionFailed;

    event Action<ISubscription>? SubscriptionRemoved;

    int ProjectSubscriptionLimit { get; }

    IReadOnlyCollection<ISubscription> GetAll();

    IReadOnlyCollection<ISubscription> GetAllAcrossStoresForMount();

    IReadOnlyCollection<string> GetActiveCWProjectIds();

    IReadOnlyCollection<CWSubscribedProject> GetSubscribedCWProjects();

    IDictionary<RelativePath, IFileSystemObjectExtendedInformation> GetSubscriptionFolderInformation(string driveType, IEnumerable<RelativePath> paths);

    PathLocation ValidatePath(string driveType, RelativePath path);

    PathLocation ValidatePath(string driveType, RelativePath path, out ISubscription? projectSubscription);

    Task<bool> SubscribeCWAsync(CommonWorkspaceProjectProvider.CWHubInfo hub, CommonWorkspaceProjectProvider.CWProjectInfo project, CancellationToken ct);

    Task SetCWSubscriptionsAsync(
        IReadOnlyList<string> projectIdsToUnsubscribe,
        IReadOnlyList<(CommonWorkspaceProjectProvider.CWHubInfo Hub, CommonWorkspaceProjectProvider.CWProjectInfo Project)> toSubscribe,
        CancellationToken ct);

    Task CommitCWSubscriptionChangesAsync(CancellationToken ct);

    Task SetSubscriptionsAsync(IEnumerable<ISubscription> candidates, CancellationToken ct);

    Task<IReadOnlyCollection<ISubscription>> ModifySubscriptionsAsync(IEnumerable<ISubscription> toAdd, IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToRemove, CancellationToken ct);

    void MarkForUnsubscribe(ISubscription subscription, SubscriptionMarkForRemovalReason reason, CancellationToken ct);

    Task<bool> RemoveSubscriptionImmediatelyAsync(ISubscription subscription, CancellationToken ct);

    Task StopAllSyncAsync();

    Task ResetAsync(CancellationToken ct = default);

    Task<bool> RemoveFailedSubscriptionAsync(JobValueId jobValueId, CancellationToken ct);

    Task RetrySubscriptionJobAsync(JobValueId subscriptionJobValueId, CancellationToken ct);
}
