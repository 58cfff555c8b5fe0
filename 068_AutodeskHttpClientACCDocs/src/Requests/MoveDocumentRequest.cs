/*
 * Builds the JSON body for moving a document into a target folder. GetRequestContent wraps the
 * record's single Document in a one-element list and serializes it with camel-cased names.
 * Document and DocumentAttribute are immutable and set only through their constructors;
 * DocumentAttribute is also used by the rename request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace Autodesk.HttpClient.ACCDocs.Requests
{
    public record MoveDocumentRequest(string ProjectId, string TargetFolderUrn, Document Document)
    {
        public StringContent GetRequestContent()
        {
            var jsonSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                StringEscapeHandling = StringEscapeHandling.Default,
            }; 

            // The body is always a JSON array, even for one document, e.g.
            // [{"urn":…,"name":…,"attributes":[{"id":1,"value":…}]}]. ProjectId and
            // TargetFolderUrn are not part of it. Null values are written as null.
            var context = JsonConvert.SerializeObject(new List<Document> { this.Document }, jsonSerializerSettings);
            var httpContent = new StringContent(context, Encoding.UTF8, "application/json");
            return httpContent;
        }
    }

    public class Document
    {
        public string Urn { get; }
        public string Name { get; }
        public IEnumerable<DocumentAttribute> Attributes { get; }

        public Document(string urn, string name, IEnumerable<DocumentAttribute> attributes)
        {
            Urn = urn;
            Name = name;
            Attributes = attributes;
        }
    }

    public class DocumentAttribute
    {
        public int Id { get; }
        public string? Value { get; }

        public DocumentAttribute(int id, string? value)
        {
            Id = id;
            Value = value;
        }
    }
}
