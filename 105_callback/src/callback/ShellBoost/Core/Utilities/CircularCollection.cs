/*
 * Keeps the newest Capacity items in a fixed array, writing each item at _index and wrapping to
 * slot 0 when the array fills, so the oldest item is overwritten next. IsFull records that a wrap
 * happened; from then on _index also points at the oldest item, which Enumerate and
 * ReverseEnumerate use to list items oldest-first or newest-first.
 */
using System.Collections.Generic;
using System.Linq;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Represents a circular collection that can hold a specified number of elements. Once that capacity is reached,
    /// elements are overwritten in circular fashion.
    /// </summary>
    public sealed class CircularCollection<T> : ICollection<T>
    {
        private readonly T[] _items;
        private int _index;

        public CircularCollection(int capacity)
        {
            // Zero, negative and one are all rejected, so the array always has at least two slots.
            if (capacity <= 1)
                throw new System.ArgumentException(null, nameof(capacity));

            Capacity = capacity;

            _items = new T[capacity];
        }

        public int Capacity { get; }

        public bool IsFull { get; private set; }

        public long TotalCount { get; private set; }

        /// <summary>
        /// Before the first wrap, _index equals the number of items stored.
        /// </summary>
        public int Count => IsFull ? Capacity : _index;

        public T Add(T item)
        {
            T value;
            // When full, the slot about to be written holds the oldest item, which Add returns;
            // otherwise it returns default.
            if (IsFull)
            {
                value = _items[_index];
            }
            else
            {
                value = default;
            }
            _items[_index] = item;
            _index++;

            // Example: with capacity 3, adding a, b, c sets IsFull and _index to 0; adding d
            // overwrites a and returns it.
            if (_index == Capacity)
            {
                IsFull = true;
                _index = 0;
            }
            TotalCount++;

            return value;
        }

        public void Clear()
        {
            // Array slots keep their old values but are no longer enumerated, since IsFull and
            // _index restart.
            _index = 0;
            IsFull = false;
            TotalCount = 0;
        }

        public IEnumerable<T> Enumerate()
        {
            if (IsFull)
            {
                // For array [d, b, c] with _index 1, this yields b, c, then the second loop yields
                // d.
                for (int i = _index; i < _items.Length; i++)
                {
                    yield return _items[i];
                }
            }
            for (int i = 0; i < _index; i++)
            {
                yield return _items[i];
            }
        }

        public IEnumerable<T> ReverseEnumerate()
        {
            if (_index > 0)
            {
                // For the same array this yields d, then c, b.
                for (int i = (_index - 1); i >= 0; i--)
                {
                    yield return _items[i];
                }
            }
            if (IsFull)
            {
                for (int i = (_items.Length - 1); i >= _index; i--)
                {
                    yield return _items[i];
                }
            }
        }

        public IEnumerator<T> GetReverseEnumerator() => ReverseEnumerate().GetEnumerator();

        public IEnumerator<T> GetEnumerator() => Enumerate().GetEnumerator();

        #region ICollection<T>

        void ICollection<T>.Add(T item) => Add(item);

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        bool ICollection<T>.Contains(T item) => Enumerate().Contains(item);

        bool ICollection<T>.IsReadOnly => false;

        bool ICollection<T>.Remove(T item) => throw new System.NotSupportedException();

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
                throw new System.ArgumentNullException("array");
            if (array.Rank != 1)
                throw new System.ArgumentException(null, "array");
            if (arrayIndex < 0)
                throw new System.ArgumentOutOfRangeException("arrayIndex");
            // Only Count items are copied, so the space is checked against Count rather than
            // Capacity.
            if (array.Length - arrayIndex < this.Count)
                throw new System.ArgumentException(null, "array");
            var items = Enumerate().ToArray();
            System.Array.Copy(items, 0, array, arrayIndex, items.Length);
        }

        #endregion
    }
}
