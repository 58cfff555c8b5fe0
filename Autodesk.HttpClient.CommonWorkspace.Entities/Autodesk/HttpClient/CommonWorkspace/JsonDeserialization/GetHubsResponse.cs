using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.JsonDeserialization
{
    public sealed class GetHubsResponse : PaginationResponseBase
    {
        public HubAttributes[] Results { get; set; } = new HubAttributes[0];
    }
}
