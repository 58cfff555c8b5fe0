/*
 * Kinds of link that a Relationship can carry.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

public enum RelationshipType
{
    /// <summary>
    /// ToString gives these exact names, which Relationship.ToJsonNode writes as the type value.
    /// </summary>
    DERIVED = 0,
    XREF = 1,
}
