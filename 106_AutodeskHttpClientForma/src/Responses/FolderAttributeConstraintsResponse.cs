using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Represents a folder constraints for a given attribute.
/// </summary>
/// <param name="Id"></param>
/// <param name="ProjectId"></param>
/// <param name="AttributeId"></param>
/// <param name="Constraints"></param>
public record FolderAttributeConstraintsResponse(int Id, string ProjectId, int AttributeId, IReadOnlyList<AttributeConstraint> Constraints)
{
    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new int Id { get; init; } = Id;

    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new string ProjectId { get; init; } = ProjectId;

    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new int AttributeId { get; init; } = AttributeId;

    /// <summary>
    /// Explicit property necessary for JSON deserialization
    /// </summary>
    public new IReadOnlyList<AttributeConstraint> Constraints { get; init; } = Constraints;
}
