using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Represents a page of <see cref="AttributeOption"/> values.
/// </summary>
/// <param name="Results"></param>
/// <param name="Pagination"></param>
public sealed record AttributeOptionsResponse(
    IEnumerable<AttributeOption> Results,
    Pagination Pagination)
{
    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new IEnumerable<AttributeOption> Results { get; init; } = Results;

    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new Pagination Pagination { get; init; } = Pagination;
}
