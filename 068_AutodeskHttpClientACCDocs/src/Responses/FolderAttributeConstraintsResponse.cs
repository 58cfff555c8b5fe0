/*
 * Immutable records for the length and type rules and the default value set on one attribute
 * within a project's folder.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using System.Collections.Generic;

public record FolderAttributeConstraintsResponse(
    int Id,
    string ProjectId,
    int AttributeId,
    IEnumerable<AttributeConstraint> Constraints
);

public record AttributeConstraint(
    string Type,
    int? MaxLength,
    int? MinLength,
    string LengthType,
    string Default
);
