using Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.Requests
{
    public sealed class GetHubsRequest : ICommonWorkspaceRequest
    {
        public GetHubsRequest(string? sourceFilter = null, string? requestId = null, string? appTestEnvironment = null)
        {
            SourceFilter = sourceFilter;
            RequestId = requestId;
            AppTestEnvironment = appTestEnvironment;
        }

        /// <summary>Only hubs of this source ("bim", "fusion"); null for all.</summary>
        public string? SourceFilter { get; }

        public string? RequestId { get; }

        public string? AppTestEnvironment { get; }
    }
}
