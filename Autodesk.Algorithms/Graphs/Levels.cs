using System.Collections.Generic;

namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Vertices grouped into levels by <see cref="TopologicalGraphSort{T}"/>: level 0 holds vertices
    /// without children, and every vertex sits one level above its highest child.
    /// </summary>
    public sealed class Levels<T>
    {
        private static readonly IReadOnlyList<T> Empty = new List<T>();
        private readonly List<List<T>> _levels = new List<List<T>>();

        public int LevelCount => _levels.Count;

        /// <summary>
        /// The vertices of the level; empty for an index outside 0..LevelCount-1.
        /// </summary>
        public IReadOnlyList<T> this[int level] => level >= 0 && level < _levels.Count ? _levels[level] : Empty;

        internal void Add(int level, T vertex)
        {
            while (_levels.Count <= level)
            {
                _levels.Add(new List<T>());
            }

            _levels[level].Add(vertex);
        }
    }
}
