using Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.Requests
{
    public sealed class GetProjectRequest : ICommonWorkspaceRequest
    {
        public GetProjectRequest(string projectUrn, string? requestId = null, string? appTestEnvironment = null)
        {
            ProjectUrn = projectUrn;
            RequestId = requestId;
            AppTestEnvironment = appTestEnvironment;
        }

        public string ProjectUrn { get; }

        public string? RequestId { get; }

        public string? AppTestEnvironment { get; }
    }
}
