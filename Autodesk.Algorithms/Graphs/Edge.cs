using System;
using System.Collections.Generic;

namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// A directed edge from <see cref="Parent"/> to <see cref="Child"/> with an optional tag. Two
    /// edges are equal when they join the same parent to the same child; the tag plays no part.
    /// </summary>
    public class Edge<T> : IEquatable<Edge<T>>
    {
        public Edge(T parent, T child)
            : this(parent, child, null)
        {
        }

        public Edge(T parent, T child, object tag)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }

            Parent = parent;
            Child = child;
            Tag = tag;
        }

        public T Parent { get; }

        public T Child { get; }

        public object Tag { get; protected set; }

        public bool Equals(Edge<T> other) =>
            other != null && EqualityComparer<T>.Default.Equals(Parent, other.Parent) && EqualityComparer<T>.Default.Equals(Child, other.Child);

        public override bool Equals(object obj) => Equals(obj as Edge<T>);

        public override int GetHashCode()
        {
            unchecked
            {
                return (EqualityComparer<T>.Default.GetHashCode(Parent) * 397) ^ EqualityComparer<T>.Default.GetHashCode(Child);
            }
        }

        public override string ToString() => $"{Parent} -> {Child}";
    }
}
