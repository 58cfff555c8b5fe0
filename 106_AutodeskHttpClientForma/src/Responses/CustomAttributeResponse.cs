using System;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Implementation of <see cref="ICustomAttributeResponse"/> for deserialization.
/// </summary>
public sealed class CustomAttributeResponse : ICustomAttributeResponse
{
    /// <inheritdoc/>
    public int Id { get; set; }

    /// <inheritdoc/>
    public string Name { get; set; }

    /// <inheritdoc/>
    public string Type { get; set; }

    /// <inheritdoc/>
    public string Value { get; set; }

    /// <inheritdoc/>
    public bool IsSystem { get; set; }

    /// <inheritdoc/>
    public string LocalId { get; set; }
}
