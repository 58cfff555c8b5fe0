/*
 * Applies one request that subscribes a set of projects and unsubscribes a set of subscriptions,
 * then reports a result for every requested project id and every requested subscription id. When
 * EnableProjectSelectionWithSearch is on, ModifySubscriptionsCWAsync registers each project one at
 * a time through SubscribeCWAsync, then asks the subscription manager only to remove. Otherwise
 * each project becomes a two-folder hub/project subscription built from remote file system items,
 * and the adds and removals go to the manager in one call. In both paths the collection the
 * manager returns is keyed by UniqueId, and the unsubscribe results are read from it.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using ILogger = Autodesk.Common.Logging.ILogger;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
// ReSharper disable once RedundantUsingDirective

namespace Melvitia.Core.SubscriptionManager
{
  internal sealed class Subscriber : ISubscriber
  {
    private readonly IProjectManager       _projectManager;
    private readonly IRemoteFileSystemProjectsAndHubsFactory _remoteFileSystemProjectsAndHubsFactory;
    private readonly ISubscriptionFactory             _subscriptionFactory;
    private readonly ISubscriptionManager             _subscriptionManager;
    private readonly IValidatedFeatureFlags           _featureFlags;
    private readonly ILogger                          _logger;

    public Subscriber(IProjectManager                       projectManager,
                      IRemoteFileSystemProjectsAndHubsFactory remoteFileSystemProjectsAndHubsFactory,
                      ISubscriptionFactory                       subscriptionFactory,
                      ISubscriptionManager                       subscriptionManager,
                      IValidatedFeatureFlags                     featureFlags,
                      ILogger                                    logger)
    {
      _projectManager       = projectManager;
      _remoteFileSystemProjectsAndHubsFactory = remoteFileSystemProjectsAndHubsFactory;
      _subscriptionFactory  = subscriptionFactory;
      _subscriptionManager  = subscriptionManager;
      _featureFlags          = featureFlags;
      _logger                = logger;
    }

    public async Task<IModifySubscriptionsResult> ModifySubscriptionsAsync(
                                                  IEnumerable<ProjectId>       projectIdsToSubscribe,
                                                  IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToUnsubscribe,
                                                  CancellationToken                ct)
    {
      // Both inputs are de-duplicated first because every result map below is built with
      // ToDictionary, which throws on a repeated key; a request that lists project A twice yields
      // one entry for A.
      var unsubscribeIds = subscriptionUniqueIdsToUnsubscribe.Distinct().ToList();
      var subscribeIds = projectIdsToSubscribe.Distinct().ToList();
      _logger.Log(LogType.Verbose,
        "ModifySubscriptionsAsync: subscribe={SubscribeCount} unsubscribe={UnsubscribeCount} useCW={UseCW}",
        subscribeIds.Count, unsubscribeIds.Count, _featureFlags.EnableProjectSelectionWithSearch);

      // With the flag on, the remaining steps of this method are not run; the CW path does its own
      // lookup, subscribing and result mapping.
      if (_featureFlags.EnableProjectSelectionWithSearch)
      {
        return await ModifySubscriptionsCWAsync(subscribeIds, unsubscribeIds, ct).ConfigureAwait(false);
      }

      var projectsAndHubs = await _projectManager.GetProjectsAndHubsAsync(subscribeIds).ConfigureAwait(false);

      // TryCreateSubscriptionForProject reads both the project list and the hub and project remote
      // file system items through this provider.
      var rfsProjectsAndHubsProvider = await _remoteFileSystemProjectsAndHubsFactory.CreateAsync(projectsAndHubs, ct).ConfigureAwait(false);

      // The map holds one entry per requested id, with null where no subscription could be built.
      var subscriptionsToAddByProjectId = TryCreateSubscriptionsForProjects(subscribeIds, rfsProjectsAndHubsProvider);

      // Null entries are dropped so the manager receives only real subscriptions; the nulls stay
      // in the map and later become UnknownError.
      var subscriptionsToAdd = subscriptionsToAddByProjectId.Values
                                                            .WhereNotNull()
                                                            .ToList();

      // Additions and removals happen in one call, and every result below is checked against the
      // returned collection.
      var subscriptionsAfterModification = await _subscriptionManager.ModifySubscriptionsAsync(subscriptionsToAdd,
                                                                                               unsubscribeIds,
                                                                                               ct).ConfigureAwait(false);

      var newSubscriptionsById = subscriptionsAfterModification.CreateSubscriptionsByUniqueIdMapping();

      var subscribeResultByProjectId = CreateModifySubscriptionSubscribeResults(
        subscribeIds,
        projectsAndHubs,
        subscriptionsToAddByProjectId,
        newSubscriptionsById);

      var unsubscribeResultByProjectId = CreateModifySubscriptionsUnsubscribeResults(unsubscribeIds, newSubscriptionsById);

      return new ModifySubscriptionsResult(subscriptionsAfterModification, subscribeResultByProjectId, unsubscribeResultByProjectId);
    }

    /// <summary>
    /// Subscribes each project through SubscribeCWAsync in request order, awaiting one before
    /// starting the next, then applies the unsubscriptions. A project is skipped with a warning
    /// when it is missing, is archived, has no DriveType, has no hub, or SubscribeCWAsync returns
    /// false; the first failed check wins. An exception from SubscribeCWAsync is not caught here,
    /// so it leaves the method before any unsubscription is sent.
    /// </summary>
    private async Task<IModifySubscriptionsResult> ModifySubscriptionsCWAsync(
      List<ProjectId>                 distinctProjectIds,
      List<SubscriptionUniqueId>      distinctUnsubscribeIds,
      CancellationToken               ct)
    {
      var projectsAndHubs = await _projectManager.GetProjectsAndHubsAsync(distinctProjectIds).ConfigureAwait(false);

      // Every project id added here ends with a non-success result in GetCWSubscribeResult.
      var skippedProjectIds = new HashSet<ProjectId>();

      foreach (var projectId in distinctProjectIds)
      {
        var project = projectsAndHubs.GetProject(projectId);

        if (project is null)
        {
          _logger.Log(LogType.Warn, "CW subscribe: skipping project {ProjectId} — not found in project list", projectId);
          skippedProjectIds.Add(projectId);
          continue;
        }

        if (project.Archived)
        {
          _logger.Log(LogType.Warn, "CW subscribe: skipping project {ProjectId} — project is archived", projectId);
          skippedProjectIds.Add(projectId);
          continue;
        }

        if (project.DriveType is null)
        {
          _logger.Log(LogType.Warn, "CW subscribe: skipping project {ProjectId} — DriveType is null", projectId);
          skippedProjectIds.Add(projectId);
          continue;
        }

        var hub = projectsAndHubs.GetHubForProjectId(projectId);
        if (hub is null)
        {
          _logger.Log(LogType.Warn, "CW subscribe: skipping project {ProjectId} — no hub found for project", projectId);
          skippedProjectIds.Add(projectId);
          continue;
        }

        var ok = await _subscriptionManager.SubscribeCWAsync(hub.ToCWHubInfo(), project.ToCWProjectInfo(), ct).ConfigureAwait(false);
        if (!ok)
        {
          _logger.Log(LogType.Warn, "CW subscribe: SubscribeCWAsync returned false for project {ProjectId} — skipping", projectId);
          skippedProjectIds.Add(projectId);
          continue;
        }
      }

      _logger.Log(LogType.Verbose, "ModifySubscriptionsCWAsync: {SkippedCount} project(s) skipped out of {TotalCount}", skippedProjectIds.Count, distinctProjectIds.Count);

      // Nothing is added in this call because the projects were already subscribed above; only the
      // removals are applied, and the returned collection feeds the unsubscribe results.
      var subscriptionsAfterCWModification = await _subscriptionManager.ModifySubscriptionsAsync(
        Array.Empty<ISubscription>(),
        distinctUnsubscribeIds,
        ct).ConfigureAwait(false);

      var newSubscriptionsById = subscriptionsAfterCWModification.CreateSubscriptionsByUniqueIdMapping();

      // Subscribe results come from the project list and the skipped set, not from the collection
      // returned above.
      var cwSubscribeResults = distinctProjectIds.ToDictionary(
        id => id,
        id => GetCWSubscribeResult(id, projectsAndHubs, skippedProjectIds));

      var cwUnsubscribeResults = CreateModifySubscriptionsUnsubscribeResults(distinctUnsubscribeIds, newSubscriptionsById);

      return new ModifySubscriptionsResult(subscriptionsAfterCWModification, cwSubscribeResults, cwUnsubscribeResults);
    }

    /// <summary>
    /// Missing or archived projects are tested before the skipped set, so they report
    /// ProjectDoesNotExistOrArchived even though the loop also skipped them. The other skip reasons
    /// (no DriveType, no hub, SubscribeCWAsync returning false) report UnknownError. For example,
    /// an archived project gives ProjectDoesNotExistOrArchived and a project without a hub gives
    /// UnknownError.
    /// </summary>
    private static SubscribeResult GetCWSubscribeResult(
      ProjectId projectId,
      ICommonWorkspaceProjectsAndHubs        projectsAndHubs,
      HashSet<ProjectId>                       skippedProjectIds)
    {
      var project = projectsAndHubs.GetProject(projectId);

      if (project is null || project.Archived)
      {
        return SubscribeResult.ProjectDoesNotExistOrArchived;
      }

      if (skippedProjectIds.Contains(projectId))
      {
        return SubscribeResult.UnknownError;
      }

      return SubscribeResult.Success;
    }

    private static IReadOnlyDictionary<ProjectId, SubscribeResult>
      CreateModifySubscriptionSubscribeResults(
        IEnumerable<ProjectId>             projectIdsToSubscribe,
        ICommonWorkspaceProjectsAndHubs             projectsAndHubs,
        IReadOnlyDictionary<ProjectId, ISubscription>    subscriptionsToAddByProjectId,
        IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> subscriptionsAfterModificationById)
    {
      return projectIdsToSubscribe.ToDictionary(
        id => id,
        id => GetModifySubscriptionSubscribeResult(
          id,
          projectsAndHubs,
          subscriptionsToAddByProjectId,
          subscriptionsAfterModificationById));
    }

    /// <summary>
    /// Checks run in order and the first that fails decides the result. They are: a missing or
    /// archived project, then no subscription built for it, then the built subscription's UniqueId
    /// absent from the collection after modification. Only a project that passes all three reports
    /// Success.
    /// </summary>
    private static SubscribeResult
      GetModifySubscriptionSubscribeResult(
        ProjectId                             projectIdToSubscribe,
        ICommonWorkspaceProjectsAndHubs             projectsAndHubs,
        IReadOnlyDictionary<ProjectId, ISubscription>    subscriptionsToAddByProjectId,
        IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> subscriptionsAfterModificationById)
    {
      var project = projectsAndHubs.GetProject(projectIdToSubscribe);

      // Archived projects are refused here, and TryCreateSubscriptionForProject builds no
      // subscription for one.
      if (project == null
          || project.Archived)
      {
        return SubscribeResult.ProjectDoesNotExistOrArchived;
      }

      // The map is built from the same id list in ModifySubscriptionsAsync, so the usual failure
      // here is a null value. That happens when TryCreateSubscriptionForProject returned null
      // because DriveType, the hub or a remote file system item was missing.
      if (!subscriptionsToAddByProjectId.TryGetValue(projectIdToSubscribe,
                                                     out var subscriptionToSubscribe)
          || subscriptionToSubscribe is null)
      {
        // Note that at this times, we do not support signing in with another account so it doesn't make sense to have
        // a different drive type to the project we tried to subscribe to
        // See TryCreateSubscriptionForProject() function for more
        return SubscribeResult.UnknownError;
      }

      // If the subscription is not in the list of subscriptions after modification
      // something must have gone wrong
      if (!subscriptionsAfterModificationById.ContainsKey(subscriptionToSubscribe.UniqueId))
      {
        return SubscribeResult.UnknownError;
      }

      return SubscribeResult.Success;
    }

    private static IReadOnlyDictionary<SubscriptionUniqueId, UnsubscribeResult>
      CreateModifySubscriptionsUnsubscribeResults(
        IEnumerable<SubscriptionUniqueId>                  subscriptionUniqueIdsToUnsubscribe,
        IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> subscriptionsAfterModificationById)
    {
      return subscriptionUniqueIdsToUnsubscribe.ToDictionary(
        id => id,
        id => GetModifySubscriptionUnsubscribeResult(id, subscriptionsAfterModificationById));
    }

    /// <summary>
    /// An id that is absent after the modification counts as Success, whether it was just removed
    /// or was never present. An id that is still present counts as Success only while its State is
    /// one of SubscriptionStates.UnsubscribingStates; any other state reports UnknownError.
    /// </summary>
    private static UnsubscribeResult
      GetModifySubscriptionUnsubscribeResult(
        SubscriptionUniqueId                              subscriptionId,
        IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> subscriptionsAfterModificationById)
    {
      if (!subscriptionsAfterModificationById.TryGetValue(subscriptionId, out var subscriptionToUnsubscribe))
      {
        // the subscription doesn't exist any more, it has been deleted
        return UnsubscribeResult.Success;
      }

      if (!SubscriptionStates.UnsubscribingStates.Contains(subscriptionToUnsubscribe.State))
      {
        return UnsubscribeResult.UnknownError;
      }

      return UnsubscribeResult.Success;
    }

    private IReadOnlyDictionary<ProjectId, ISubscription> TryCreateSubscriptionsForProjects(
      IEnumerable<ProjectId>           projectIds,
      IRemoteFileSystemProjectsAndHubsProvider rfsProjectsAndHubsProvider)
    {
      return projectIds.ToDictionary(
        projectId => projectId,
        projectId => TryCreateSubscriptionForProject( projectId, rfsProjectsAndHubsProvider));
    }

    /// <summary>
    /// Builds an Initial subscription whose folder chain is the hub folder followed by the project
    /// folder. It returns null instead of throwing when the project is missing, archived or has no
    /// DriveType, when its hub is unknown, or when the provider has no remote file system item for
    /// the hub or the project.
    /// </summary>
    private ISubscription? TryCreateSubscriptionForProject(
      ProjectId                          projectId,
      IRemoteFileSystemProjectsAndHubsProvider rfsProjectsAndHubsProvider)
    {
      var projectsAndHubs = rfsProjectsAndHubsProvider.ProjectsAndHubs;

      var project = projectsAndHubs.GetProject(projectId);
      if (project == null
          || project.Archived
          || project.DriveType == null)
      {
        return null;
      }

      var hub = projectsAndHubs.GetHubForProjectId(projectId);
      if (hub == null)
      {
        return null;
      }

      var hubRemoteFileSystemItem = rfsProjectsAndHubsProvider.GetRemoteFileSystemItemForHubId(hub.Id);
      var projectRemoteFileSystemItem = rfsProjectsAndHubsProvider.GetRemoteFileSystemItemForProjectId(projectId);

      if (hubRemoteFileSystemItem == null
          || projectRemoteFileSystemItem == null)
      {
        return null;
      }

      // DriveType is known to be non-null after the first check, and the same value is used for
      // both folders and for the subscription itself.
      var existingUserDriveType = project.DriveType;

      // The hub folder passes null in the position where the project folder below passes the hub's
      // id. Subscription's constructor requires the first folder's ParentId to be null.
      var hubSubscriptionFolder = new SubscriptionFolder(
        existingUserDriveType,
        hubRemoteFileSystemItem.Id,
        hubRemoteFileSystemItem.Name,
        hubRemoteFileSystemItem.DisplayName,
        false,
        null,
        hubRemoteFileSystemItem.Properties);

      var projectSubscriptionFolder = new SubscriptionFolder(
        existingUserDriveType,
        projectRemoteFileSystemItem.Id,
        projectRemoteFileSystemItem.Name,
        projectRemoteFileSystemItem.DisplayName,
        true,
        hubRemoteFileSystemItem.Id,
        projectRemoteFileSystemItem.Properties);

      // Subscription treats the last folder as the subscribed folder and the ones before it as
      // parents. This order therefore makes the project item's id the UniqueId and the hub's name
      // the ParentPath; for hub H and project P, SubscriptionFolderPath is H combined with P.
      var projectSubscription = _subscriptionFactory.CreateInitialSubscription(
        existingUserDriveType,
        new ISubscriptionFolder[] {hubSubscriptionFolder, projectSubscriptionFolder});

      return projectSubscription;
    }
  }
}
