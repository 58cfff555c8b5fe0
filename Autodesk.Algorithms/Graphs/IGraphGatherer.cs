namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Builds the graph of a node and what it references.
    /// </summary>
    public interface IGraphGatherer<T>
    {
        Graph<T> GetGraph(T node);
    }
}
