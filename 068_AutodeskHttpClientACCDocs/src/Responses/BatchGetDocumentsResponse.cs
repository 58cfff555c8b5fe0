/*
 * Newtonsoft.Json models for a batch document lookup. The response carries two lists: matched
 * documents with their version's custom attributes, and per-document errors. Collection and string
 * properties start as empty values, so a key missing from the JSON leaves an empty list or empty
 * string rather than null. Only the included version and the error fields are nullable.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using System.Collections.Generic;
using Newtonsoft.Json;

public sealed class BatchGetDocumentsResponse
{
    /// <summary>
    /// Found documents. This stays an empty array when the "results" key is absent.
    /// </summary>
    [JsonProperty("results")]
    public IReadOnlyList<BatchGetDocumentResult> Results { get; init; } = System.Array.Empty<BatchGetDocumentResult>();

    [JsonProperty("errors")]
    public IReadOnlyList<BatchGetDocumentError> Errors { get; init; } = System.Array.Empty<BatchGetDocumentError>();
}

public sealed class BatchGetDocumentResult
{
    [JsonProperty("urn")]
    public string Urn { get; init; } = string.Empty;

    [JsonProperty("includedVersion")]
    public BatchGetIncludedVersion? IncludedVersion { get; init; }
}

public sealed class BatchGetIncludedVersion
{
    [JsonProperty("customAttributes")]
    public IReadOnlyList<BatchGetCustomAttribute> CustomAttributes { get; init; } = System.Array.Empty<BatchGetCustomAttribute>();
}

public sealed class BatchGetCustomAttribute
{
    /// <summary>
    /// The JSON "id" here maps to an int, while the error's "id" below maps to a string.
    /// </summary>
    [JsonProperty("id")]
    public int Id { get; init; }

    [JsonProperty("name")]
    public string Name { get; init; } = string.Empty;

    [JsonProperty("value")]
    public string Value { get; init; } = string.Empty;
}

public sealed class BatchGetDocumentError
{
    [JsonProperty("urn")]
    public string? Urn { get; init; }

    [JsonProperty("id")]
    public string? Id { get; init; }

    [JsonProperty("code")]
    public string? Code { get; init; }

    [JsonProperty("title")]
    public string? Title { get; init; }

    [JsonProperty("detail")]
    public string? Detail { get; init; }
}
