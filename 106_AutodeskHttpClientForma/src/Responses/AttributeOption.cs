namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Represents a single attribute option that can be selected for an attribute.
/// </summary>
/// <example>
/// {
///     "value": "CSG",
///     "description": "Computer-Graphics School (CSG) Master Format",
/// }
/// </example>
public sealed record AttributeOption
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="value"></param>
    /// <param name="description"></param>
    public AttributeOption(string value, string description)
    {
        // A null from the constructor caller becomes an empty string, so Value and Description are
        // never null after construction; an init setter can still assign null.
        Value = value ?? string.Empty;
        Description = description ?? string.Empty;
    }

    /// <summary>
    /// A value of the attribute.
    /// </summary>
    public string Value { get; init; }

    /// <summary>
    /// A description for the attribute value.
    /// </summary>
    public string Description { get; init; }
}
