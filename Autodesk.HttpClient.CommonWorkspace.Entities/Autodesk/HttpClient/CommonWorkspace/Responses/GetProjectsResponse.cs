using System.Collections.Generic;
using System.Linq;
using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.Responses
{
    /// <summary>
    /// All projects of every page fetched.
    /// </summary>
    public sealed class GetProjectsResponse
    {
        public GetProjectsResponse(IEnumerable<JsonDeserialization.GetProjectsResponse> pages)
        {
            Projects = pages.SelectMany(p => p.Results ?? new ProjectAttributes[0]).ToArray();
        }

        public IReadOnlyList<ProjectAttributes> Projects { get; }
    }
}
