/*
 * Retrieves projects and hubs through the common workspace client and wraps each result with a
 * drive type derived from its source. Drive type names and source filters are mapped in both
 * directions. A name that is not known maps to null, which means no filter. Each successful fetch
 * raises its matching event with the same collection it returns. GetProjectsAndHubsAsync fetches
 * all projects and then all hubs, so it raises both list events with the full, unfiltered lists
 * before it narrows them to the requested ids.
 */
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.HttpClient.CommonWorkspace;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using Melvitia.RemoteFileSystem.Contracts;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Project manager class.
    /// </summary>
    internal sealed class ProjectManager(ICommonWorkspaceClient commonWorkspaceClient, IRequestIdFallbackProvider requestIdProvider) : IProjectManager
    {
        /// <summary>
        /// Called when get projects are succeeded.
        /// </summary>
        public event Action<IEnumerable<IProject>> GetProjectsSucceeded;

        /// <summary>
        /// Called when getting a single project succeeded.
        /// </summary>
        public event Action<IProject> GetProjectSucceeded;

        /// <summary>
        /// Called when get hubs are succeeded.
        /// </summary>
        public event Action<IEnumerable<IHub>> GetHubsSucceeded;

        /// <inheritdoc/>
        public async Task<IEnumerable<IProject>> GetProjectsAsync(string driveType = null)
        {
            var sourceFilter = MapDriveTypeToSourceFilter(driveType);
            // Each request carries a fallback request id from the provider.
            var request = new GetProjectsRequest(null, sourceFilter, requestIdProvider.BuildFallbackRequestId(), null);
            var response = await commonWorkspaceClient.GetProjectsAsync(request).ConfigureAwait(false);

            // The projects are copied into a collection once, so the event handlers and the caller
            // enumerate the same wrappers without running CreateProject again.
            IEnumerable<IProject> readOnlyProjects = [.. response.Projects.Select(CreateProject)];
            // The event fires only after the call succeeds. An exception from the client skips the
            // event.
            GetProjectsSucceeded?.Invoke(readOnlyProjects);
            return readOnlyProjects;
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<IHub>> GetHubsAsync(string driveType = null)
        {
            var request = new GetHubsRequest(MapDriveTypeToSourceFilter(driveType), requestIdProvider.BuildFallbackRequestId());
            var response = await commonWorkspaceClient.GetHubsAsync(request).ConfigureAwait(false);

            IEnumerable<IHub> readOnlyHubs = [.. response.Hubs.Select(CreateHub)];
            GetHubsSucceeded?.Invoke(readOnlyHubs);
            return readOnlyHubs;
        }

        /// <inheritdoc/>
        public async Task<IProject> GetProjectAsync(Contracts.ProjectId projectId)
        {
            var request = new GetProjectRequest(projectId.Value, requestIdProvider.BuildFallbackRequestId());
            var response = await commonWorkspaceClient.GetProjectAsync(request).ConfigureAwait(false);

            var project = CreateProject(response.Project);
            GetProjectSucceeded?.Invoke(project);
            return project;
        }

        /// <inheritdoc/>
        public async Task<ICommonWorkspaceProjectsAndHubs> GetProjectsAndHubsAsync(IEnumerable<Contracts.ProjectId> projectIds)
        {
            // Duplicate ids collapse here. An empty set returns the Empty result without any
            // network call.
            var projectIdSet = new HashSet<Contracts.ProjectId>(projectIds);

            if (projectIdSet.Count == 0)
            {
                return CommonWorkspaceProjectsAndHubs.Empty;
            }

            var allProjects = await GetProjectsAsync().ConfigureAwait(false);

            var matchingProjects = allProjects
                .Where(p => projectIdSet.Contains(p.Id))
                .ToList();

            // Hub URNs are compared without regard to case, and projects with no hub URN are
            // skipped.
            var hubUrns = new HashSet<string>(
                matchingProjects
                    .Select(p => p.HubUrn)
                    .Where(h => !string.IsNullOrEmpty(h)),
                StringComparer.OrdinalIgnoreCase);

            // A project's hub URN is matched against the Id of each hub.
            var matchingHubs = (await GetHubsAsync().ConfigureAwait(false))
                .Where(h => hubUrns.Contains(h.Id))
                .ToList();

            return new CommonWorkspaceProjectsAndHubs(matchingProjects, matchingHubs);
        }

        private static IHub CreateHub(Autodesk.HttpClient.CommonWorkspace.Responses.Entities.HubAttributes h)
        {
            var driveType = MapSourceToDriveType(h.Source);
            return new HubAttributesWrapper(h, driveType);
        }

        private static IProject CreateProject(Autodesk.HttpClient.CommonWorkspace.Responses.Entities.ProjectAttributes p)
        {
            var driveType = MapSourceToDriveType(p.Source);
            return new ProjectAttributesWrapper(p, driveType);
        }

        /// <summary>
        /// A source other than "bim" or "fusion" gives a null drive type on the wrapper.
        /// </summary>
        private static string MapSourceToDriveType(string source) => source switch
        {
            "bim" => "Autodesk.DataSourceType.BIMDocs",
            "fusion" => "Autodesk.DataSourceType.Fusion",
            _ => null,
        };

        private static string MapDriveTypeToSourceFilter(string driveType) => driveType switch
        {
            "Autodesk.DataSourceType.BIMDocs" => "bim",
            "Autodesk.DataSourceType.Fusion" => "fusion",
            _ => null,
        };
    }
}
