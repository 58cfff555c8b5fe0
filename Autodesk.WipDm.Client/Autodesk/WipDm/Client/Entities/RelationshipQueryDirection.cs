namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Which way a relationship query walks.
    /// </summary>
    public enum RelationshipQueryDirection
    {
        Downstream,
        Upstream,
        Forward,
    }
}
