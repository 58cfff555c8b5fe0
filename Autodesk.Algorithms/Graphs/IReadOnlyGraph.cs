using System.Collections.Generic;

namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Query side of a directed graph. A parent's children are the vertices its edges lead to.
    /// </summary>
    public interface IReadOnlyGraph<T>
    {
        IEnumerable<T> GetVertices();

        IEnumerable<Edge<T>> GetEdges();

        bool ContainsVertex(T vertex);

        /// <summary>
        /// The children of the vertex; empty for a vertex not in the graph.
        /// </summary>
        IEnumerable<T> GetChildren(T vertex);

        /// <summary>
        /// The parents of the vertex; empty for a vertex not in the graph.
        /// </summary>
        IEnumerable<T> GetParents(T vertex);

        /// <summary>
        /// The edge from parent to child, or null.
        /// </summary>
        Edge<T> FindEdge(T parent, T child);

        /// <summary>
        /// True when the vertex can reach itself again by following edges (a self-loop counts).
        /// </summary>
        bool IsInCircularReference(T vertex);

        /// <summary>
        /// The vertices that no path from the roots reaches (the roots themselves are reached).
        /// </summary>
        IReadOnlyCollection<T> FindUnreachableVertices(IEnumerable<T> roots);
    }
}
