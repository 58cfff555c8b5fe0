using System;
using System.Collections.Generic;

namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// A vertex of a combined graph: the item and the graph it was taken from. Equal when the items
    /// are equal.
    /// </summary>
    public sealed class GraphCombineResult<T> : IEquatable<GraphCombineResult<T>>
    {
        public GraphCombineResult(T item, UseGraph graphUsed)
        {
            Item = item;
            GraphUsed = graphUsed;
        }

        public T Item { get; }

        public UseGraph GraphUsed { get; }

        public bool Equals(GraphCombineResult<T> other) => other != null && EqualityComparer<T>.Default.Equals(Item, other.Item);

        public override bool Equals(object obj) => Equals(obj as GraphCombineResult<T>);

        public override int GetHashCode() => Item == null ? 0 : EqualityComparer<T>.Default.GetHashCode(Item);

        public override string ToString() => $"{Item} ({GraphUsed})";
    }
}
