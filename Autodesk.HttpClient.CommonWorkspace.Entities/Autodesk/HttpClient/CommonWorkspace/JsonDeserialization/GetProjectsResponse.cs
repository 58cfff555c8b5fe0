using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.JsonDeserialization
{
    public sealed class GetProjectsResponse : PaginationResponseBase
    {
        public ProjectAttributes[] Results { get; set; } = new ProjectAttributes[0];
    }
}
