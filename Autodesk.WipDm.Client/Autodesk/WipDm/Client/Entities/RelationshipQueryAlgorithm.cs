namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// How a relationship query walks the graph.
    /// </summary>
    public enum RelationshipQueryAlgorithm
    {
        BreadthFirst,
        DepthFirst,
    }
}
