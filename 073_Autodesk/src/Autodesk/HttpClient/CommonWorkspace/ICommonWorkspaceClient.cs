namespace Autodesk.HttpClient.CommonWorkspace
{
    using System.Threading.Tasks;
    using Autodesk.HttpClient.Common;
    using Autodesk.HttpClient.CommonWorkspace.Requests;
    using Autodesk.HttpClient.CommonWorkspace.Responses;
    using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;

    /// <summary>
    /// Client for interacting with the Common Workspace service.
    /// </summary>
    public interface ICommonWorkspaceClient
    {
        /// <summary>
        /// Gets the analytics ID for the service.
        /// </summary>
        string AnalyticsId { get; }

        /// <summary>
        /// Gets the hubs that the operator has access to.
        /// </summary>
        Task<GetHubsResponse> GetHubsAsync(GetHubsRequest request, System.Threading.CancellationToken token = default);

        /// <summary>
        /// Gets the projects within a specified hub that the operator has access to.
        /// </summary>
        Task<GetProjectsResponse> GetProjectsAsync(GetProjectsRequest request, System.Threading.CancellationToken token = default);

        /// <summary>
        /// Gets the specified project.
        /// </summary>
        Task<GetProjectResponse> GetProjectAsync(GetProjectRequest request, System.Threading.CancellationToken token = default);
    }
}
