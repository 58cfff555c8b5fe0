using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Orders the vertices reachable from given roots so that every child comes before its parents
    /// (an edge parent -> child means "parent needs child first"). Cycles are broken by leaving out
    /// the edges that close them; those edges are listed in <see cref="RemovedEdges"/>.
    /// </summary>
    public sealed class TopologicalGraphSort<T>
    {
        private readonly IReadOnlyGraph<T> _graph;

        public TopologicalGraphSort(IReadOnlyGraph<T> graph)
        {
            _graph = graph ?? throw new ArgumentNullException(nameof(graph));
        }

        /// <summary>
        /// The edges the last <see cref="Sort"/> left out to break cycles.
        /// </summary>
        public HashSet<Edge<T>> RemovedEdges { get; private set; } = new HashSet<Edge<T>>();

        /// <summary>
        /// Sorts the vertices reachable from <paramref name="roots"/> (roots not in the graph are
        /// skipped) into levels: level 0 holds vertices with no children left, each other vertex sits
        /// one above its highest child. Within a level, vertices keep the order in which the walk
        /// finished them.
        /// </summary>
        public Levels<T> Sort(IEnumerable<T> roots)
        {
            if (roots == null)
            {
                throw new ArgumentNullException(nameof(roots));
            }

            RemovedEdges = new HashSet<Edge<T>>();
            var level = new Dictionary<T, int>();
            var onPath = new HashSet<T>();
            var finished = new List<T>();

            foreach (T root in roots)
            {
                if (root == null || !_graph.ContainsVertex(root) || level.ContainsKey(root))
                {
                    continue;
                }

                Walk(root, level, onPath, finished);
            }

            var levels = new Levels<T>();
            foreach (T vertex in finished)
            {
                levels.Add(level[vertex], vertex);
            }

            return levels;
        }

        /// <summary>
        /// Depth-first walk without recursion. A vertex is finished once all its children are; an edge
        /// back to a vertex still on the walk's path closes a cycle and is removed.
        /// </summary>
        private void Walk(T root, Dictionary<T, int> level, HashSet<T> onPath, List<T> finished)
        {
            var stack = new Stack<(T Vertex, IEnumerator<T> Children)>();
            onPath.Add(root);
            stack.Push((root, _graph.GetChildren(root).ToList().GetEnumerator()));

            while (stack.Count > 0)
            {
                (T vertex, IEnumerator<T> children) = stack.Peek();
                if (children.MoveNext())
                {
                    T child = children.Current;
                    if (onPath.Contains(child))
                    {
                        RemovedEdges.Add(_graph.FindEdge(vertex, child) ?? new Edge<T>(vertex, child));
                    }
                    else if (!level.ContainsKey(child))
                    {
                        onPath.Add(child);
                        stack.Push((child, _graph.GetChildren(child).ToList().GetEnumerator()));
                    }

                    continue;
                }

                stack.Pop();
                onPath.Remove(vertex);
                int height = 0;
                foreach (T child in _graph.GetChildren(vertex))
                {
                    if (level.TryGetValue(child, out int childLevel) && !RemovedEdges.Contains(new Edge<T>(vertex, child)))
                    {
                        height = Math.Max(height, childLevel + 1);
                    }
                }

                level[vertex] = height;
                finished.Add(vertex);
            }
        }
    }
}
