using System.Collections.Generic;
using System.Linq;
using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.Responses
{
    /// <summary>
    /// All hubs of every page fetched.
    /// </summary>
    public sealed class GetHubsResponse
    {
        public GetHubsResponse(IEnumerable<JsonDeserialization.GetHubsResponse> pages)
        {
            Hubs = pages.SelectMany(p => p.Results ?? new HubAttributes[0]).ToArray();
        }

        public IReadOnlyList<HubAttributes> Hubs { get; }
    }
}
