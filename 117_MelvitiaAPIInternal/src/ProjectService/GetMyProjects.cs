/*
 * Builds the current user's project list, each entry with a subscription status and, when
 * subscribed, a local folder path. Projects from the project manager are filtered, then each is
 * paired with a subscription of the same drive type whose folder metadata names the project. The
 * subscription state is collapsed into a project status, and the mount location is resolved into a
 * path. The response factory shapes both the entries and the final response.
 */
using Autodesk.Extensions;
using Melvitia.API.Internal.Contracts.ProjectService;
using Melvitia.API.Internal.Contracts.ProjectService.Models;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.Contracts.ProjectService.Response;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Melvitia.API.Internal.ProjectService
{
   internal class GetMyProjects : IGetMyProjects
   {
      public GetMyProjects(IProjectManager projectManager, IReadOnlySubscriptionManager subscriptionManager, IResponseFactory responseFactory, IVirtualFileSystemLocator virtualFileSystemLocator, IRemoteFileSystemResolver remoteFileSystemResolver)
      {
         _projectManager = projectManager;
         _subscriptionManager = subscriptionManager;
         _responseFactory = responseFactory;
         _virtualFileSystemLocator = virtualFileSystemLocator;
         _remoteFileSystemResolver = remoteFileSystemResolver;
      }

      public async Task<IGetMyProjectsResponse> ExecuteAsync(IGetMyProjectsRequest request)
      {
         Check.IsNotNull(request, nameof(request));

         // Archived projects and those without a hub name are dropped; ToList runs
         // CreateProjectResponse for every remaining project before the response is built.
         var projects = (await _projectManager.GetProjectsAsync().ConfigureAwait(false))
            .Where(p => !p.Archived)
            .Where(p => !String.IsNullOrEmpty(p.HubName))
            .Select(CreateProjectResponse)
            .ToList();

         return _responseFactory.CreateGetMyProjectsResponse(projects);
      }

      private Contracts.ProjectService.Response.IProject CreateProjectResponse(RemoteFileSystem.Contracts.IProject project)
      {
         var driveType = project.DriveType;
         var projectType = MapProjectType(driveType);

         // Subscription lookup is scoped to the project's drive type.
         ISubscription? subscription = null;
         // Status stays Unknown when the project lacks a SourceId or drive type; with both present
         // it is NotSubscribed if no subscription matches, otherwise mapped from the
         // subscription's state.
         var status = ProjectStatus.Unknown;
         if (!String.IsNullOrEmpty(project.SourceId)
             && !String.IsNullOrEmpty(driveType))
         {
            subscription = FindSubscriptionBySourceId(driveType!, project.SourceId!);
            status = subscription == null
                  ? ProjectStatus.NotSubscribed
                  : MapSubscriptionStateToProjectStatus(subscription.State);
         }

         string? localPath = null;
         // Only a Subscribed status gets a local path, joined with Path.Combine, so on Windows a
         // mount location of V:\ and a folder path of Hub give V:\Hub. When the remote file system
         // can't upload to the subscription root, the first subdirectory, such as V:\Hub\Proj, is
         // used instead.
         if (status == ProjectStatus.Subscribed && subscription != null)
         {
            // A DirectoryNotFoundException is swallowed. If it arises before the Path.Combine
            // assignment, localPath stays null. If it comes from the subdirectory lookup, the
            // joined subscription path is kept. Other exceptions propagate.
            try
            {
               var mountLocation = _virtualFileSystemLocator.GetMountLocation(subscription.DriveType);
               var canUploadToSubscriptionRoot = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType).CanUploadToSubscriptionRoot;
               localPath = Path.Combine(mountLocation.Value, subscription.SubscriptionFolderPath.Value);
               if (!canUploadToSubscriptionRoot)
               {
                  // The project folder sits one level below the subscription root; fall back to the root if there is none
                  localPath = Directory.EnumerateDirectories(localPath).FirstOrDefault() ?? localPath;
               }
            }
            catch (DirectoryNotFoundException)
            {
               // Local file system path not mounted — skip path resolution
            }
         }

         return _responseFactory.CreateProject(project.Id.Value, project.ProjectName, project.HubUrn, project.HubName, projectType, status, localPath);
      }

      /// <summary>
      ///    Finds a subscription for the given CW project by comparing the
      ///    project's SourceId against the "ProjectId" field
      ///    inside the subscription folder's metadata. The folder metadata may store
      ///    the project id with a leading "b." prefix,
      ///    so raw SourceId (without prefix) is compared against both forms.
      ///    Only searches within the specified driveType to avoid cross-source-type false matches.
      /// </summary>
      private ISubscription? FindSubscriptionBySourceId(string driveType, string sourceId)
      {
         if (String.IsNullOrEmpty(sourceId))
            return null;

         // Returns the first subscription in GetAll order whose drive type equals driveType
         // ignoring case and whose metadata holds a matching id; later matches are ignored.
         return _subscriptionManager.GetAll()
            .FirstOrDefault(s => s.DriveType.Equals(driveType, StringComparison.OrdinalIgnoreCase)
                                 && HasMatchingProjectId(s.FolderFileSystemId.MetaData, sourceId));
      }

      /// <summary>
      /// Example: sourceId abc matches a metadata ProjectId of abc or b.abc, and, since comparison
      /// ignores case, B.ABC too; an empty extracted id never matches.
      /// </summary>
      private static bool HasMatchingProjectId(string metadata, string sourceId)
      {
         var subscriptionProjectId = ExtractProjectIdFromMetadata(metadata);
         return !String.IsNullOrEmpty(subscriptionProjectId)
                && (subscriptionProjectId.Equals(sourceId, StringComparison.OrdinalIgnoreCase)
                     || subscriptionProjectId.Equals("b." + sourceId, StringComparison.OrdinalIgnoreCase));
      }

      /// <summary>
      /// Expects JSON whose Data property holds another JSON object with a ProjectId, as text that
      /// is parsed a second time or as an object whose ToString gives its JSON. Blank metadata, a
      /// missing Data or a missing ProjectId give an empty string. Text that isn't a JSON object
      /// makes JObject.Parse throw, and the exception propagates out of ExecuteAsync.
      /// </summary>
      private static string ExtractProjectIdFromMetadata(string metadata)
      {
         if (string.IsNullOrWhiteSpace(metadata))
            return string.Empty;

         var json = JObject.Parse(metadata);
         var data = json["Data"]?.ToString();
         if (!String.IsNullOrEmpty(data))
         {
            return JObject.Parse(data)["ProjectId"]?.ToString() ?? string.Empty;
         }

         return string.Empty;
      }

      /// <summary>
      /// Running, active and backend states count as Subscribed, the adding and checking states as
      /// Verifying, the error states as Error, and initial, leaving, left and required as
      /// NotSubscribed; any other state gives Unknown.
      /// </summary>
      private static ProjectStatus MapSubscriptionStateToProjectStatus(SubscriptionState subscriptionState)
      {
         return subscriptionState switch
         {
            SubscriptionState.Running => ProjectStatus.Subscribed,
            SubscriptionState.Active => ProjectStatus.Subscribed,
            SubscriptionState.BackendSubscribe => ProjectStatus.Subscribed,

            SubscriptionState.Verifying => ProjectStatus.Verifying,
            SubscriptionState.AddingSubscription => ProjectStatus.Verifying,
            SubscriptionState.MetadataSubscription => ProjectStatus.Verifying,

            SubscriptionState.Error => ProjectStatus.Error,
            SubscriptionState.ErrorDeleted => ProjectStatus.Error,
            SubscriptionState.LeaveError => ProjectStatus.Error,

            SubscriptionState.Initial => ProjectStatus.NotSubscribed,
            SubscriptionState.Left => ProjectStatus.NotSubscribed,
            SubscriptionState.Leaving => ProjectStatus.NotSubscribed,
            SubscriptionState.Required => ProjectStatus.NotSubscribed,

            _ => ProjectStatus.Unknown,
         };
      }

      /// <summary>
      /// The drive type is trimmed and lowercased, so a value differing from a listed one only in
      /// case or surrounding whitespace still maps to it; blank or unlisted values give Unknown.
      /// </summary>
      private static ProjectType MapProjectType(string driveType)
      {
         if (String.IsNullOrWhiteSpace(driveType))
            return ProjectType.Unknown;

         return driveType!.Trim().ToLowerInvariant() switch
         {
            "autodesk.datasourcetype.fusion" => ProjectType.Fusion,
            "autodesk.datasourcetype.bimdocs" => ProjectType.BIMDocs,
            _ => ProjectType.Unknown,
         };
      }

      private readonly RemoteFileSystem.Contracts.IProjectManager _projectManager;
      private readonly Core.SubscriptionManager.IReadOnlySubscriptionManager _subscriptionManager;
      private readonly IResponseFactory _responseFactory;
      private readonly IVirtualFileSystemLocator _virtualFileSystemLocator;
      private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
   }
}
