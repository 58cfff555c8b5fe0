using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// Represents the request to retrieve folder information for the given URNs.
    /// </summary>
    /// <example>
    /// {"urns":["a_folder_urn", "another_folder_urn"]}
    /// </example>
    /// <param name="projectId">project ID</param>
    /// <param name="urns">Folder URNs to get the info</param>
    public record GetFoldersRequest(string projectId, IEnumerable<string> urns)
    {
        /// <summary>
        /// Builds the body by putting the URNs under a lowercase "urns" key, giving the shape shown
        /// in the example above; the project ID is not part of the body.
        /// </summary>
        internal HttpContent GetRequestContent()
        {
            dynamic json = new System.Dynamic.ExpandoObject();
            json.urns = urns;

            // The ExpandoObject serializes as a dictionary, so its member name is written as
            // typed.
            var jsonString = JsonSerializer.Serialize(json);
            var httpContent = new StringContent(jsonString, Encoding.UTF8, "application/json");
            return httpContent;
        }
    }

}
