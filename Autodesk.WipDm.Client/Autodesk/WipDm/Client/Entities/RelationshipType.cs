namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// What a relationship between versions means.
    /// </summary>
    public enum RelationshipType
    {
        Usage,
        Attachment,
        Xref,
        Reference,
        Derivative,
        Dependency,
        Containment,
    }
}
