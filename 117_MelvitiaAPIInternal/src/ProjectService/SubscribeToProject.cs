/*
 * Subscribes the client to a remote project picked by id. ExecuteAsync rejects unknown, archived
 * or typeless projects. The helper then finds the project's hub and subscribes, either through the
 * subscription manager's CW calls when the feature flag is on, or by locating the hub and project
 * folders in the remote file system and adding a subscription built from them. Each rejection is
 * reported as a failed response with a message rather than as an exception.
 */
using Autodesk.Extensions;
using Melvitia.API.Internal.Contracts.ProjectService;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.Contracts.ProjectService.Response;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.API.Internal.ProjectService
{
   ///<inheritdoc cref="ISubscribeToProject"/>
   internal class SubscribeToProject : ISubscribeToProject
   {
      public SubscribeToProject(
         IProjectManager projectManager,
         ISubscriptionManager subscriptionManager,
         ISubscriptionFactory subscriptionFactory,
         IRemoteFileSystemResolver remoteFileSystemResolver,
         IRemoteFileSystemCommonFactory remoteFileSystemCommonFactory,
         IResponseFactory responseFactory,
         IValidatedFeatureFlags featureFlags)
      {
         _projectManager = projectManager;
         _subscriptionManager = subscriptionManager;
         _subscriptionFactory = subscriptionFactory;
         _remoteFileSystemResolver = remoteFileSystemResolver;
         _remoteFileSystemCommonFactory = remoteFileSystemCommonFactory;
         _responseFactory = responseFactory;
         _featureFlags = featureFlags;
      }

      public async Task<ISubscribeToProjectResponse> ExecuteAsync(ISubscribeToProjectRequest request)
      {
         Check.IsNotNull(request, nameof(request));

         var allProjects = await _projectManager.GetProjectsAsync().ConfigureAwait(false);

         // Projects are matched by ProjectId equality against the full list from the project
         // manager; a miss, an archived project or a blank drive type returns a failure before any
         // hub lookup or subscription change.
         var requestedProjectId = new ProjectId(request.ProjectId);
         var cwProject = allProjects.FirstOrDefault(p => p.Id == requestedProjectId);
         if (cwProject == null)
         {
            return _responseFactory.CreateSubscribeToProjectResponse(false, $"Project with ID '{request.ProjectId}' not found");
         }

         if (cwProject.Archived)
         {
            return _responseFactory.CreateSubscribeToProjectResponse(false, $"Cannot subscribe to archived project '{cwProject.ProjectName}'");
         }

         var driveType = cwProject.DriveType;
         if (String.IsNullOrEmpty(driveType))
         {
            return _responseFactory.CreateSubscribeToProjectResponse(false, $"Unsupported project type for project '{cwProject.ProjectName}'");
         }

         // CancellationToken.None is passed, so nothing below can be cancelled from this request;
         // on failure the helper's error text is appended to the message.
         var (subscribed, error) = await FindAndSubscribeToProjectAsync(driveType, cwProject, CancellationToken.None).ConfigureAwait(false);
         var message = subscribed
            ? $"Successfully subscribed to project {request.ProjectId}"
            : $"Subscribe failed: {error}";

         return _responseFactory.CreateSubscribeToProjectResponse(subscribed, message);
      }

      ///<summary>
      ///   Subscribes to the CW project in the given hub. Uses the CW subscription path when the
      ///   EnableProjectSelectionWithSearch flag is enabled, otherwise locates the hub and project
      ///   folders in the remote file system and creates the subscription from them.
      ///</summary>
      private async Task<(bool Success, string Error)> FindAndSubscribeToProjectAsync(string driveType, RemoteFileSystem.Contracts.IProject cwProject, CancellationToken ct)
      {
         // The hub is the first of the drive type's hubs whose Id equals the project's HubUrn,
         // ignoring case.
         var hubs = await _projectManager.GetHubsAsync(driveType).ConfigureAwait(false);
         var foundHub = hubs.FirstOrDefault(h => String.Equals(h.Id, cwProject.HubUrn, StringComparison.OrdinalIgnoreCase));

         if (foundHub == null)
         {
            return (false, $"Account '{cwProject.HubName}' not found in Common Workspace");
         }

         if (_featureFlags.EnableProjectSelectionWithSearch)
         {
            // The active CW project ids are collected case-insensitively before subscribing, so a
            // project already present is refused without calling the manager.
            var alreadySubscribed = new HashSet<string>(_subscriptionManager.GetActiveCWProjectIds(), StringComparer.OrdinalIgnoreCase);

            if (alreadySubscribed.Contains(cwProject.Id.Value))
            {
               return (false, $"Already subscribed to project '{cwProject.ProjectName}' in account '{cwProject.HubName}'");
            }

            // SubscribeCWAsync is followed by CommitCWSubscriptionChangesAsync. The ids are then
            // read again, and a project still absent is reported as failed even though neither
            // call threw.
            await _subscriptionManager
               .SubscribeCWAsync(foundHub.ToCWHubInfo(), cwProject.ToCWProjectInfo(), ct).ConfigureAwait(false);

            await _subscriptionManager
               .CommitCWSubscriptionChangesAsync(ct).ConfigureAwait(false);

            var alreadySubscribedNew = new HashSet<string>(_subscriptionManager.GetActiveCWProjectIds(), StringComparer.OrdinalIgnoreCase);
            if (!alreadySubscribedNew.Contains(cwProject.Id.Value))
            {
               return (false, $"Failed to subscribe to project '{cwProject.ProjectName}' — metadata resolution failed. Check logs for details.");
            }

            // Success carries an empty error string; the error text is only used for
            // ExecuteAsync's failure message.
            return (true, string.Empty);
         }
         else
         {
            // With the flag off, the remote tree is walked. The root's children are searched with
            // IsHubMatch for the account, then the account's children with IsProjectMatch for the
            // project. A missing account or project ends in failure with no subscription change.
            var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(driveType);
            var executionContext = new ExecutionContext(null);
            var hubInfo = _remoteFileSystemCommonFactory.CreateCommonWorkspaceHubInfo(foundHub.Id, foundHub.SourceId);
            var hubEnumResponse = await remoteFileSystem.GetChildrenAsync(
               executionContext, remoteFileSystem.RootFolderId, ct).ConfigureAwait(false);

            var account = hubEnumResponse.Items.FirstOrDefault(h => remoteFileSystem.IsHubMatch(hubInfo, h.Id));

            if (account == null)
            {
               return (false, $"Account '{cwProject.HubName}' not found");
            }

            var projectInfo = _remoteFileSystemCommonFactory.CreateCommonWorkspaceProjectInfo(
               cwProject.HubUrn, cwProject.Id, cwProject.SourceId);

            var projectEnumResponse = await remoteFileSystem.GetChildrenAsync(
               executionContext, account.Id, ct).ConfigureAwait(false);

            var matchingProject = projectEnumResponse.Items.FirstOrDefault(p => remoteFileSystem.IsProjectMatch(projectInfo, p.Id));

            if (matchingProject == null)
            {
               return (false, $"Project '{cwProject.ProjectName}' not found in account '{cwProject.HubName}'");
            }

            // The hub folder is a plain parent entry, while the project folder is the directory
            // subscription and names the hub as its parent. Each keeps its own properties.
            var hubSubscriptionFolder = new SubscriptionFolder(driveType, account.Id, account.Name, account.DisplayName, isSubscriptionFolder: false, null, account.Properties);
            var projectSubscriptionFolder = new SubscriptionFolder(driveType, matchingProject.Id, matchingProject.Name, matchingProject.DisplayName, isSubscriptionFolder: true, parentId: account.Id, matchingProject.Properties);

            var subscription = _subscriptionFactory.CreateInitialSubscription(driveType, folders: [hubSubscriptionFolder, projectSubscriptionFolder]);

            // Only subscribed entries are checked. Drive type is compared with ==, which is
            // case-sensitive, unlike the hub and CW id checks above; folder ids are compared with
            // Equals.
            var alreadySubscribed = _subscriptionManager.GetAll().Subscribed()
               .FirstOrDefault(s => s.DriveType == driveType && s.FolderId.Equals(matchingProject.Id));

            if (alreadySubscribed != null)
            {
               return (false, $"Already subscribed to project '{cwProject.ProjectName}' in account '{cwProject.HubName}'");
            }

            // The new subscription goes in the add list and the removal list is empty.
            // UnsubscribeFromProject uses the same method with an empty add list and a UniqueId to
            // remove.
            await _subscriptionManager.ModifySubscriptionsAsync([subscription], [], ct).ConfigureAwait(false);
            return (true, string.Empty);
         }
      }


      private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
      private readonly IRemoteFileSystemCommonFactory _remoteFileSystemCommonFactory;
      private readonly ISubscriptionManager _subscriptionManager;
      private readonly ISubscriptionFactory _subscriptionFactory;
      private readonly IProjectManager _projectManager;
      private readonly IResponseFactory _responseFactory;
      private readonly IValidatedFeatureFlags _featureFlags;
   }
}
