/*
 * Removes the subscription that belongs to a project picked by id. The project is fetched from the
 * project manager, and the subscribed entries are searched with the injected mapper for one that
 * matches it. That subscription's unique id is passed to the subscription manager for removal, and
 * the outcome is reported as a response carrying a success flag and a message.
 */
using Autodesk.Extensions;
using Melvitia.API.Internal.Contracts.ProjectService;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.Contracts.ProjectService.Response;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.ProjectManager;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;


namespace Melvitia.API.Internal.ProjectService
{
   ///<inheritdoc cref="IUnsubscribeFromProject"/>
   internal class UnsubscribeFromProject : IUnsubscribeFromProject
   {
      public UnsubscribeFromProject(IProjectManager projectManager, ISubscriptionToProjectMapper subscriptionToProjectMapper, ISubscriptionManager subscriptionManager, IResponseFactory responseFactory)
      {
         _projectManager = projectManager;
         _subscriptionToProjectMapper = subscriptionToProjectMapper;
         _subscriptionManager = subscriptionManager;
         _responseFactory = responseFactory;
      }

      public async Task<IUnsubscribeFromProjectResponse> ExecuteAsync(IUnsubscribeFromProjectRequest request)
      {
         Check.IsNotNull(request, nameof(request));

         var projectId = new ProjectId(request.ProjectId);
         var project = await _projectManager.GetProjectAsync(projectId).ConfigureAwait(false);

         // Only subscriptions that pass Subscribed() are considered, and only the first match is
         // removed even if the mapper matches several.
         var targetSubscription = _subscriptionManager.GetAll().Subscribed()
            .FirstOrDefault(s => _subscriptionToProjectMapper.IsProjectMatch(project, s));

         if (targetSubscription == null)
         {
            return _responseFactory.CreateUnsubscribeFromProjectResponse(
               false,
               $"No active subscription found for project '{project.ProjectName}' (ID: {request.ProjectId})");
         }

         await UnsubscribeFromSubscriptionAsync(targetSubscription).ConfigureAwait(false);

         return _responseFactory.CreateUnsubscribeFromProjectResponse(
            true,
            $"Successfully unsubscribed from project '{project.ProjectName}' ({request.ProjectId})");
      }

      /// <summary>
      /// Removal calls ModifySubscriptionsAsync with an empty add list and the subscription's
      /// UniqueId in the removal list; ExecuteAsync passes no token, so the default one is used and
      /// the call cannot be cancelled.
      /// </summary>
      private async Task UnsubscribeFromSubscriptionAsync(ISubscription subscription, CancellationToken cancellationToken = default)
      {
         await _subscriptionManager.ModifySubscriptionsAsync(
            Array.Empty<ISubscription>(),
            [subscription.UniqueId],
            cancellationToken).ConfigureAwait(false);
      }

      private readonly IProjectManager _projectManager;
      private readonly ISubscriptionToProjectMapper _subscriptionToProjectMapper;
      private readonly ISubscriptionManager _subscriptionManager;
      private readonly IResponseFactory _responseFactory;
   }
}
