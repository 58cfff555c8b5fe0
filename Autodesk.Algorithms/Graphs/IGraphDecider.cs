namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Chooses, for an item found in both graphs, which counterpart to use.
    /// </summary>
    public interface IGraphDecider<T>
    {
        NodeWithDecision<T> UseGraphForNode(AssociatedItems<T> node);
    }
}
