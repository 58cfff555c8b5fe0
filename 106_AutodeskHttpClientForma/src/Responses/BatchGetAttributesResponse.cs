using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Response object for querying batch metadata attributes.
/// </summary>
/// <param name="Results"></param>
/// <param name="Errors"></param>
public sealed record BatchGetAttributesResponse(
    IEnumerable<FolderCustomAttributeDefinition> Results,
    IEnumerable<BatchGetAttributesError> Errors)
{
    /// <summary>
    /// The attributes found for the given domain at the given primary key value.
    /// If fully successful, this array will match <see cref="BatchGetAttributesRequestItem.Attributes"/>.
    /// If partially successful, it will only contain matching attributes that were found.
    /// </summary>
    public new IEnumerable<FolderCustomAttributeDefinition> Results { get; init; } = Results;

    /// <summary>
    /// Errors that occurred while executing the batch query.
    /// The presence of any items in this array indicates the query was not fully successful.
    /// </summary>
    public new IEnumerable<BatchGetAttributesError> Errors { get; init; } = Errors;
}
