using System.Net;
using Autodesk.JsonApi.Model;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    /// <summary>
    /// The status a call was answered with and the JSON:API document it returned.
    /// </summary>
    public class ForgeDmResponse
    {
        public HttpStatusCode StatusCode { get; set; }

        public ApiDocument Document { get; set; } = new ApiDocument();
    }
}
