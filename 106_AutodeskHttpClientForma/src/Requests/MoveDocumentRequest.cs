using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// Moves one document into the folder named by TargetFolderUrn. ProjectId and TargetFolderUrn
    /// are not written to the body.
    /// </summary>
    public record MoveDocumentRequest(string ProjectId, string TargetFolderUrn, Document Document)
    {
        public StringContent GetRequestContent()
        {
            var jsonSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                StringEscapeHandling = StringEscapeHandling.Default,
            };

            // The body is a JSON array holding just this document, with camelCase names.
            var context = JsonConvert.SerializeObject(new List<Document> { this.Document }, jsonSerializerSettings);
            return new StringContent(context, Encoding.UTF8, "application/json");
        }
    }
}
