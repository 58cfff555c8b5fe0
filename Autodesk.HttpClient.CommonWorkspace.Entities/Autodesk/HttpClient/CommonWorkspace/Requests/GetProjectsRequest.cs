using Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.Requests
{
    public sealed class GetProjectsRequest : ICommonWorkspaceRequest
    {
        public GetProjectsRequest(string? hubFilter = null, string? sourceFilter = null, string? requestId = null, string? appTestEnvironment = null)
        {
            HubFilter = hubFilter;
            SourceFilter = sourceFilter;
            RequestId = requestId;
            AppTestEnvironment = appTestEnvironment;
        }

        /// <summary>Only projects of this hub; null for all.</summary>
        public string? HubFilter { get; }

        public string? SourceFilter { get; }

        public string? RequestId { get; }

        public string? AppTestEnvironment { get; }
    }
}
