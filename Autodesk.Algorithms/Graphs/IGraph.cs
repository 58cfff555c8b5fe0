namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// A directed graph that can be added to.
    /// </summary>
    public interface IGraph<T> : IReadOnlyGraph<T>
    {
        /// <summary>
        /// Adds the vertex unless an equal one is there already; returns the vertex held by the graph.
        /// </summary>
        T AddVertex(T vertex);

        /// <summary>
        /// Adds an edge, and its end vertices when missing. An existing edge between the same two
        /// vertices is kept and returned instead.
        /// </summary>
        Edge<T> AddEdge(T parent, T child, object tag = null);

        /// <inheritdoc cref="AddEdge(T, T, object)"/>
        Edge<T> AddEdge(Edge<T> edge);
    }
}
