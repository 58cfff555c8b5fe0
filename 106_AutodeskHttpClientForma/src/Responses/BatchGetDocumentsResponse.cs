using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Response object for querying metadata attributes for a batch of documents.
/// </summary>
public sealed class BatchGetDocumentsResponse
{
    /// <summary>
    /// Query results containing metadata attributes for each successfully processed document.
    /// </summary>
    [JsonProperty("results")]
    public IReadOnlyList<BatchGetDocumentResult> Results { get; init; } = Array.Empty<BatchGetDocumentResult>();

    /// <summary>
    /// Errors that occurred while executing the batch query.
    /// If fully successful, this array will be empty.
    /// </summary>
    [JsonProperty("errors")]
    public IReadOnlyList<BatchGetDocumentError> Errors { get; init; } = Array.Empty<BatchGetDocumentError>();
}

/// <summary>
/// Contains query results for an individual document in a batch, including its URN and any included version information.
/// </summary>
public sealed class BatchGetDocumentResult
{
    /// <summary>
    /// The URN of the document associated with this batch query result.
    /// </summary>
    [JsonProperty("urn")]
    public string Urn { get; init; } = string.Empty;

    /// <summary>
    /// Information about the included version of the document.
    /// </summary>
    [JsonProperty("includedVersion")]
    public BatchGetIncludedVersion? IncludedVersion { get; init; }
}

/// <summary>
/// Contains information about the version of a document that was included in a batch query result.
/// </summary>
public sealed class BatchGetIncludedVersion
{
    /// <summary>
    /// Metadata attributes for the document version.
    /// </summary>
    [JsonProperty("customAttributes")]
    public IReadOnlyList<BatchGetCustomAttribute> CustomAttributes { get; init; } = Array.Empty<BatchGetCustomAttribute>();
}

/// <summary>
/// Represents key/value metadata attributes for an individual document version.
/// </summary>
public sealed class BatchGetCustomAttribute
{
    /// <summary>
    /// The unique identifier of the metadata attribute within this document version.
    /// </summary>
    [JsonProperty("id")]
    public int Id { get; init; }

    /// <summary>
    /// The attribute name.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// The attribute value.
    /// </summary>
    [JsonProperty("value")]
    public string Value { get; init; } = string.Empty;
}

/// <summary>
/// Represents an individual error that occurred while executing the batch query.
/// </summary>
public sealed class BatchGetDocumentError
{
    /// <summary>
    /// The URN of the document, if known, at which the error occurred.
    /// </summary>
    [JsonProperty("urn")]
    public string? Urn { get; init; }

    /// <summary>
    /// The ID of the custom metadata attribute, if known, at which the error occurred.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; init; }

    /// <summary>
    /// The error code.
    /// </summary>
    [JsonProperty("code")]
    public string? Code { get; init; }

    /// <summary>
    /// A brief title for the error.
    /// </summary>
    [JsonProperty("title")]
    public string? Title { get; init; }

    /// <summary>
    /// A more detailed description of the error.
    /// </summary>
    [JsonProperty("detail")]
    public string? Detail { get; init; }
}
