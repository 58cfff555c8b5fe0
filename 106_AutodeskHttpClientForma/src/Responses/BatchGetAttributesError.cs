using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Represents an individual <see cref="BatchGetAttribute"/> error response.
/// </summary>
/// <param name="Code"></param>
/// <param name="Title"></param>
/// <param name="Detail"></param>
/// <param name="Items"></param>
public sealed record BatchGetAttributesError(string Code, string Title, string Detail, IEnumerable<int> Items)
{
    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new string Code { get; init; } = Code;

    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new string Title { get; init; } = Title;
    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new string Detail { get; init; } = Detail;

    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new IEnumerable<int> Items { get; init; } = Items;
}
