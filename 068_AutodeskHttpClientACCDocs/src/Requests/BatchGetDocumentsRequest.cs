/*
 * Holds a project id and a list of document URNs, and turns the URN list into a UTF-8 JSON request
 * body.
 */
namespace Autodesk.HttpClient.ACCDocs.Requests;

using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Autodesk.Extensions;
using Autodesk.HttpClient.Common;

public sealed class BatchGetDocumentsRequest
{
    public BatchGetDocumentsRequest(string projectId, IEnumerable<string> urns)
    {
        // A null, empty or whitespace project id is rejected here.
        Check.IsNotNullOrWhitespace(projectId, nameof(projectId));

        this.ProjectId = projectId;
        // A null urns argument becomes an empty list, and ToList copies the given sequence once at
        // construction.
        this.Urns = urns?.ToList() ?? new List<string>();
    }

    public string ProjectId { get; }

    public IReadOnlyList<string> Urns { get; }

    internal HttpContent GetRequestContent()
    {
        // The body is the JSON form of a UrnsPayload wrapping the URN list.
        return new StringContent(JsonSerializer.Serialize(new UrnsPayload<IReadOnlyList<string>>(this.Urns)), System.Text.Encoding.UTF8, "application/json");
    }
}
