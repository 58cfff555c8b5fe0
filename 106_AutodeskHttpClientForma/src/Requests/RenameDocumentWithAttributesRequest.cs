using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Autodesk.Extensions;

namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// The project ID, URN and name must not be null or whitespace and attributes must not be null;
    /// description may be null.
    /// </summary>
    public record RenameDocumentWithAttributesRequest
    {
        public string ProjectId { get; }
        public string VersionedUrn { get; }
        public string Name { get; }
        public string Description { get; }
        public IEnumerable<DocumentAttribute> Attributes { get; }

        public RenameDocumentWithAttributesRequest(string projectId, string versionedUrn, string name, string description, IEnumerable<DocumentAttribute> attributes)
        {
            Check.IsNotNullOrWhitespace(projectId, nameof(projectId));
            Check.IsNotNullOrWhitespace(versionedUrn, nameof(versionedUrn));
            Check.IsNotNullOrWhitespace(name, nameof(name));
            Check.IsNotNull(attributes, nameof(attributes));

            ProjectId = projectId;
            VersionedUrn = versionedUrn;
            Name = name;
            Description = description;
            Attributes = attributes;
        }

        public StringContent GetRequestContent()
        {
            var jsonSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                StringEscapeHandling = StringEscapeHandling.Default,
                NullValueHandling = NullValueHandling.Ignore
            };

            // The project ID is left out of the body; a null description is omitted.
            var body = new RenameDocumentWithAttributesBody(VersionedUrn, Name, Description, Attributes);
            var context = JsonConvert.SerializeObject(body, jsonSerializerSettings);
            return new StringContent(context, Encoding.UTF8, "application/json");
        }
    }
}
