/*
 * Finds which project each subscription folder belongs to. A project matches only when its drive
 * type equals the subscription's, ignoring case, and the remote file system resolved for that
 * drive type confirms the match. For a batch, each subscription is tried against a per-folder map,
 * then the session cache, then the full project list. That list is fetched at most once per batch,
 * and only if some subscription misses both earlier steps. Found projects are stored by folder id;
 * misses are not, so they are tried again on later calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.ProjectManager
{
    internal sealed class SubscriptionToProjectMapper : ISubscriptionToProjectMapper
    {
        private IProjectManager _projectManager;
        private IRemoteFileSystemResolver _remoteFileSystemResolver;
        private ICommonWorkspaceCache _cache;

        private readonly ConcurrentDictionary<IFileSystemId, IProject> _subscriptionFolderToProject;
        private readonly IRemoteFileSystemCommonFactory _rfsCommonFactory;

        public SubscriptionToProjectMapper(
            IProjectManager projectManager,
            IRemoteFileSystemResolver remoteFileSystemResolver,
            ICommonWorkspaceCache cache,
            IRemoteFileSystemCommonFactory rfsCommonFactory)
        {
            _projectManager = projectManager;
            _remoteFileSystemResolver = remoteFileSystemResolver;
            _cache = cache;

            _subscriptionFolderToProject = new ConcurrentDictionary<IFileSystemId, IProject>();
            _rfsCommonFactory = rfsCommonFactory;
        }

        public bool IsProjectMatch(IProject cwProject, ISubscription subscription)
        {
            IRemoteFileSystem? rfs = GetRemoteFileSystemIfMatching(cwProject.DriveType, subscription);
            if (rfs == null)
            {
                return false;
            }

            // The project's hub URN, id and source id are packed into one info object that the
            // remote file system compares with the subscription folder id.
            ICommonWorkspaceProjectInfo cwProjectInfo = _rfsCommonFactory.CreateCommonWorkspaceProjectInfo(cwProject.HubUrn, cwProject.Id, cwProject.SourceId);
            return rfs.IsProjectMatch(cwProjectInfo, subscription.FolderFileSystemId);
        }

        /// <summary>
        /// If the given hub is stored outside of the passed in subscription's drive type,
        /// then there is no point to look it up because the subscription's drive type does not support it.
        /// </summary>
        public bool IsHubMatch(IHub cwHub, ISubscription subscription)
        {
            IRemoteFileSystem? rfs = GetRemoteFileSystemIfMatching(cwHub.DriveType, subscription);
            if (rfs == null)
            {
                return false;
            }

            ICommonWorkspaceHubInfo cwHubInfo = _rfsCommonFactory.CreateCommonWorkspaceHubInfo(cwHub.Id, cwHub.SourceId);
            return rfs.IsProjectInHub(cwHubInfo, subscription.FolderFileSystemId);
        }

        private IRemoteFileSystem? GetRemoteFileSystemIfMatching(string driveType, ISubscription subscription)
        {
            // A null drive type never matches; otherwise only letter case may differ, and the
            // resolver is consulted only after this check passes.
            if (driveType == null || !driveType.Equals(subscription.DriveType, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return _remoteFileSystemResolver.GetRemoteFileSystem(driveType);
        }

        public async Task<IReadOnlyDictionary<ISubscription, ProjectId?>> GetProjectIdsForSubscriptionsAsync(IEnumerable<ISubscription> subscriptions)
        {
            // The full list is fetched only when first read through Value, so a batch answered
            // entirely from the map or cache makes no fetch.
            var lazyAllProjects = new Lazy<Task<IEnumerable<IProject>>>(GetAllProjectsAsync, false);

            // Task.WhenAll returns results in input order, which lets Zip pair each result with
            // its subscription.
            ProjectId?[] projectIds = await Task.WhenAll(
                subscriptions.Select(s => GetProjectIdForSubscriptionAsync(s, lazyAllProjects)))
                .ConfigureAwait(false);

            // A subscription appearing twice in the input makes ToDictionary throw.
            return subscriptions.Zip(projectIds, (subscription, id) => (subscription, id))
                .ToDictionary(z => z.subscription, z => z.id);
        }

        private Task<IEnumerable<IProject>> GetAllProjectsAsync()
        {
            return _projectManager.GetProjectsAsync(driveType: null);
        }

        private async Task<ProjectId?> GetProjectIdForSubscriptionAsync(ISubscription subscription, Lazy<Task<IEnumerable<IProject>>> lazyAllProjectsAsync)
        {
            IProject? cwProject = await GetProjectForSubscriptionAndUpdateCacheAsync(subscription, lazyAllProjectsAsync).ConfigureAwait(false);
            // Null when no step found a matching project.
            return cwProject?.Id;
        }

        private async Task<IProject?> GetProjectForSubscriptionAndUpdateCacheAsync(ISubscription subscription, Lazy<Task<IEnumerable<IProject>>> lazyAllProjectsAsync)
        {
            IFileSystemId subscriptionFolderId = subscription.FolderFileSystemId;
            // A stored folder mapping is returned as is, without rechecking the match.
            if (_subscriptionFolderToProject.TryGetValue(subscriptionFolderId, out IProject cwProject))
            {
                return cwProject;
            }

            cwProject = await GetProjectForSubscriptionAsync(subscription, lazyAllProjectsAsync).ConfigureAwait(false);
            // Only found projects are stored, so a miss is looked up again on the next call.
            if (cwProject != null)
            {
                _subscriptionFolderToProject[subscriptionFolderId] = cwProject;
            }

            return cwProject;
        }

        private async Task<IProject?> GetProjectForSubscriptionAsync(ISubscription subscription, Lazy<Task<IEnumerable<IProject>>> lazyAllProjectsAsync)
        {
            // Check cache first
            IEnumerable<IProject> cachedProjects = _cache.AllProjectsCachedThisSession;
            // A hit here returns before Value is read, so it never starts the full fetch.
            IProject? matchedProject = FindProjectMatch(cachedProjects, subscription);
            if (matchedProject != null)
            {
                return matchedProject;
            }

            // Fall back to all projects, fetched at most once for all subscriptions
            IEnumerable<IProject> allProjects = await lazyAllProjectsAsync.Value.ConfigureAwait(false);
            return FindProjectMatch(allProjects, subscription);
        }

        private IProject? FindProjectMatch(IEnumerable<IProject> projects, ISubscription subscription)
        {
            // Returns the first project in enumeration order that matches, or null when none does.
            return projects.FirstOrDefault(p => IsProjectMatch(p, subscription));
        }
    }
}
