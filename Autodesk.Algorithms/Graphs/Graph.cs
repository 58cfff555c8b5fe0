using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// A directed graph held in memory. Vertices are told apart by their equality; vertices and edges
    /// are listed in the order they were added. Cycles and self-loops are allowed.
    /// </summary>
    public class Graph<T> : IGraph<T>
    {
        private readonly Dictionary<T, T> _vertices = new Dictionary<T, T>();
        private readonly List<T> _vertexOrder = new List<T>();
        private readonly Dictionary<T, List<Edge<T>>> _childEdges = new Dictionary<T, List<Edge<T>>>();
        private readonly Dictionary<T, List<Edge<T>>> _parentEdges = new Dictionary<T, List<Edge<T>>>();

        public T AddVertex(T vertex)
        {
            if (vertex == null)
            {
                throw new ArgumentNullException(nameof(vertex));
            }

            if (_vertices.TryGetValue(vertex, out T existing))
            {
                return existing;
            }

            _vertices.Add(vertex, vertex);
            _vertexOrder.Add(vertex);
            _childEdges.Add(vertex, new List<Edge<T>>());
            _parentEdges.Add(vertex, new List<Edge<T>>());
            return vertex;
        }

        public Edge<T> AddEdge(T parent, T child, object tag = null) => AddEdge(new Edge<T>(parent, child, tag));

        public Edge<T> AddEdge(Edge<T> edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            T parent = AddVertex(edge.Parent);
            AddVertex(edge.Child);
            Edge<T> existing = FindEdge(edge.Parent, edge.Child);
            if (existing != null)
            {
                return existing;
            }

            _childEdges[parent].Add(edge);
            _parentEdges[_vertices[edge.Child]].Add(edge);
            return edge;
        }

        public bool ContainsVertex(T vertex) => vertex != null && _vertices.ContainsKey(vertex);

        public IEnumerable<T> GetVertices() => _vertexOrder.ToList();

        public IEnumerable<Edge<T>> GetEdges() => _vertexOrder.SelectMany(v => _childEdges[v]).ToList();

        public IEnumerable<T> GetChildren(T vertex) =>
            ContainsVertex(vertex) ? _childEdges[vertex].Select(e => _vertices[e.Child]).ToList() : new List<T>();

        public IEnumerable<T> GetParents(T vertex) =>
            ContainsVertex(vertex) ? _parentEdges[vertex].Select(e => _vertices[e.Parent]).ToList() : new List<T>();

        public Edge<T> FindEdge(T parent, T child)
        {
            if (!ContainsVertex(parent) || child == null)
            {
                return null;
            }

            IEqualityComparer<T> comparer = EqualityComparer<T>.Default;
            return _childEdges[parent].FirstOrDefault(e => comparer.Equals(e.Child, child));
        }

        public bool IsInCircularReference(T vertex)
        {
            if (!ContainsVertex(vertex))
            {
                return false;
            }

            // Walks from the vertex's children; meeting the vertex again closes a cycle.
            var seen = new HashSet<T>();
            var pending = new Stack<T>(GetChildren(vertex));
            while (pending.Count > 0)
            {
                T current = pending.Pop();
                if (EqualityComparer<T>.Default.Equals(current, vertex))
                {
                    return true;
                }

                if (seen.Add(current))
                {
                    foreach (T child in _childEdges[current].Select(e => e.Child))
                    {
                        pending.Push(child);
                    }
                }
            }

            return false;
        }

        public IReadOnlyCollection<T> FindUnreachableVertices(IEnumerable<T> roots)
        {
            if (roots == null)
            {
                throw new ArgumentNullException(nameof(roots));
            }

            var reached = new HashSet<T>();
            var pending = new Stack<T>(roots.Where(ContainsVertex));
            while (pending.Count > 0)
            {
                T current = pending.Pop();
                if (reached.Add(current))
                {
                    foreach (Edge<T> edge in _childEdges[current])
                    {
                        pending.Push(edge.Child);
                    }
                }
            }

            return _vertexOrder.Where(v => !reached.Contains(v)).ToList();
        }

        /// <summary>
        /// Removes the vertex and every edge that touches it; false when it was not in the graph.
        /// </summary>
        private bool RemoveVertex(T vertex)
        {
            if (!ContainsVertex(vertex))
            {
                return false;
            }

            foreach (Edge<T> edge in _childEdges[vertex].ToList())
            {
                RemoveEdge(edge);
            }

            foreach (Edge<T> edge in _parentEdges[vertex].ToList())
            {
                RemoveEdge(edge);
            }

            T stored = _vertices[vertex];
            _vertices.Remove(vertex);
            _vertexOrder.Remove(stored);
            _childEdges.Remove(vertex);
            _parentEdges.Remove(vertex);
            return true;
        }

        /// <summary>
        /// Removes the edge from its parent to its child; false when there was none.
        /// </summary>
        private bool RemoveEdge(Edge<T> edge)
        {
            Edge<T> stored = edge == null ? null : FindEdge(edge.Parent, edge.Child);
            if (stored == null)
            {
                return false;
            }

            _childEdges[stored.Parent].Remove(stored);
            _parentEdges[stored.Child].Remove(stored);
            return true;
        }

        /// <summary>
        /// Removes the edges leading out of the vertex and returns them; the children stay.
        /// </summary>
        public IReadOnlyList<Edge<T>> RemoveChildEdges(T vertex)
        {
            if (!ContainsVertex(vertex))
            {
                return new List<Edge<T>>();
            }

            List<Edge<T>> removed = _childEdges[vertex].ToList();
            foreach (Edge<T> edge in removed)
            {
                RemoveEdge(edge);
            }

            return removed;
        }

        /// <summary>
        /// Removes the vertices that no path from the roots reaches and returns them. A cycle that no
        /// root reaches is removed too.
        /// </summary>
        public IReadOnlyCollection<T> RemoveUnreachableVertices(IEnumerable<T> roots)
        {
            IReadOnlyCollection<T> unreachable = FindUnreachableVertices(roots);
            foreach (T vertex in unreachable)
            {
                RemoveVertex(vertex);
            }

            return unreachable;
        }

        /// <summary>
        /// Puts <paramref name="newVertex"/> in the place of <paramref name="oldVertex"/>: each edge of
        /// the old vertex is made again for the new one by <paramref name="createEdge"/> (given the old
        /// edge, the new parent and the new child), then the old vertex is removed. False when the old
        /// vertex is not in the graph.
        /// </summary>
        public bool ReplaceVertex(T oldVertex, T newVertex, Func<Edge<T>, T, T, Edge<T>> createEdge)
        {
            if (newVertex == null)
            {
                throw new ArgumentNullException(nameof(newVertex));
            }

            if (createEdge == null)
            {
                throw new ArgumentNullException(nameof(createEdge));
            }

            if (!ContainsVertex(oldVertex))
            {
                return false;
            }

            if (EqualityComparer<T>.Default.Equals(oldVertex, newVertex))
            {
                return true;
            }

            IEqualityComparer<T> comparer = EqualityComparer<T>.Default;
            List<Edge<T>> outgoing = _childEdges[oldVertex].ToList();
            List<Edge<T>> incoming = _parentEdges[oldVertex].Where(e => !comparer.Equals(e.Parent, oldVertex)).ToList();
            RemoveVertex(oldVertex);
            T replacement = AddVertex(newVertex);

            foreach (Edge<T> edge in outgoing)
            {
                T child = comparer.Equals(edge.Child, oldVertex) ? replacement : edge.Child;
                AddEdge(createEdge(edge, replacement, child));
            }

            foreach (Edge<T> edge in incoming)
            {
                AddEdge(createEdge(edge, edge.Parent, replacement));
            }

            return true;
        }

        /// <summary>
        /// Adds the other graph's vertices and edges; what is already here is kept. Returns the number
        /// of edges added.
        /// </summary>
        public int Merge(IReadOnlyGraph<T> other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            foreach (T vertex in other.GetVertices())
            {
                AddVertex(vertex);
            }

            int added = 0;
            foreach (Edge<T> edge in other.GetEdges())
            {
                if (ReferenceEquals(AddEdge(edge), edge))
                {
                    added++;
                }
            }

            return added;
        }
    }
}
