/*
 * Holds a project id and a list of urns, and turns the urns into a UTF-8 JSON body shaped as
 * {"urns": [...]}.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Autodesk.Extensions;

namespace Autodesk.HttpClient.Forma.Requests;
public sealed class BatchGetDocumentsRequest
{
  public BatchGetDocumentsRequest(string projectId, IEnumerable<string> urns)
  {
    projectId.IsNotNullOrWhitespace(nameof(projectId));

    this.ProjectId = projectId;
    // A null urns argument becomes an empty list, giving {"urns":[]}; otherwise the sequence is
    // copied into a list once.
    this.Urns = urns?.ToList() ?? [];
  }

  public string ProjectId { get; }

  public IReadOnlyList<string> Urns { get; }

  internal HttpContent GetRequestContent()
  {
    return new StringContent(JsonSerializer.Serialize(new { urns = this.Urns }), Encoding.UTF8, "application/json");
  }
}
