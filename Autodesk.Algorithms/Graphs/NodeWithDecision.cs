namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// The node chosen for an item and the graph it was taken from.
    /// </summary>
    public sealed class NodeWithDecision<T>
    {
        public NodeWithDecision(T node, UseGraph decision)
        {
            Node = node;
            Decision = decision;
        }

        public T Node { get; }

        public UseGraph Decision { get; }
    }
}
