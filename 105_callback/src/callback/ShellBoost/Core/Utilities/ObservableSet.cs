/*
 * Wraps a HashSet and reports its changes through PropertyChanged. Queries and enumeration go
 * straight to the inner set. Every change raises the same pair of notifications through
 * OnCollectionChanged. Add, Remove and Clear notify only when the contents actually changed. The
 * four set-algebra mutators notify on every call, even when nothing changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>
    /// Represents a set of values supporting Property Changed events.
    /// </summary>
    /// <typeparam name="T">The type of elements in the hash set.</typeparam>
    public class ObservableSet<T> : ISet<T>, INotifyPropertyChanged {
        private readonly HashSet<T> _inner;

        public ObservableSet()
        {
            _inner = new HashSet<T>();
        }

        /// <summary>
        /// The comparer decides which items count as duplicates; an item equal to one already
        /// present is rejected by Add and raises no notification.
        /// </summary>
        public ObservableSet(IEqualityComparer<T> comparer)
        {
            _inner = new HashSet<T>(comparer);
        }

        public int Count => _inner.Count;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// _inner.Add returns false for a duplicate, so a repeated Add leaves the set unchanged and
        /// stays silent.
        /// </summary>
        public virtual bool Add(T item) {
            var result = _inner.Add(item);
            if(result) {
                OnCollectionChanged();
            }
            return result;
        }

        public virtual void Clear() {
            // The Count check keeps Clear on an already empty set from raising notifications.
            if(_inner.Count != 0) {
                _inner.Clear();
                OnCollectionChanged();
            }
        }

        public virtual bool Remove(T item) {
            var result = _inner.Remove(item);
            if(result) {
                OnCollectionChanged();
            }
            return result;
        }

        /// <summary>
        /// Each change raises two notifications in order: first Count, then the indexer name
        /// "Item[]", so listeners see both the size and the contents as changed.
        /// </summary>
        protected virtual void OnCollectionChanged() {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged("Item[]");
        }

        public virtual bool Contains(T item) => _inner.Contains(item);
        public virtual void CopyTo(T[] array, int arrayIndex) => _inner.CopyTo(array, arrayIndex);
        /// <summary>
        /// The explicit interface Add discards the bool but still calls the virtual Add, so
        /// overrides and notifications apply through ICollection&lt;T&gt; too.
        /// </summary>
        void ICollection<T>.Add(T item) => Add(item);
        public virtual void ExceptWith(IEnumerable<T> other) {
            // Notifies unconditionally, even when no element of other was in the set.
            _inner.ExceptWith(other);
            OnCollectionChanged();
        }

        public virtual IEnumerator<T> GetEnumerator() => _inner.GetEnumerator();
        public virtual void IntersectWith(IEnumerable<T> other) {
            _inner.IntersectWith(other);
            OnCollectionChanged();
        }

        public virtual bool IsProperSubsetOf(IEnumerable<T> other) => _inner.IsProperSubsetOf(other);
        public virtual bool IsProperSupersetOf(IEnumerable<T> other) => _inner.IsProperSupersetOf(other);
        public virtual bool IsSubsetOf(IEnumerable<T> other) => _inner.IsSubsetOf(other);
        public virtual bool IsSupersetOf(IEnumerable<T> other) => _inner.IsSupersetOf(other);
        public virtual bool Overlaps(IEnumerable<T> other) => _inner.Overlaps(other);
        public virtual bool SetEquals(IEnumerable<T> other) => _inner.SetEquals(other);
        public virtual void SymmetricExceptWith(IEnumerable<T> other) {
            _inner.SymmetricExceptWith(other);
            OnCollectionChanged();
        }

        public virtual void UnionWith(IEnumerable<T> other) {
            _inner.UnionWith(other);
            OnCollectionChanged();
        }

        /// <summary>
        /// CallerMemberName supplies the caller's name only when no name is passed; every call in
        /// this class passes one.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            PropertyChanged?.Invoke(this, e);
        }

        bool ICollection<T>.IsReadOnly => ((ICollection<T>)_inner).IsReadOnly;

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
