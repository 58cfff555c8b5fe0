using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.Extensions
{
    /// <summary>
    /// A list that is also looked up by a key taken from each item.
    /// </summary>
    public sealed class KeyedCollectionEx<TKey, TItem> : KeyedCollection<TKey, TItem>, IReadOnlyCollection<TItem>, IReadOnlyList<TItem>
    {
        private readonly Func<TItem, TKey> _keySelector;

        public KeyedCollectionEx(Func<TItem, TKey> keySelector, IEqualityComparer<TKey> comparer = null)
            : base(comparer)
        {
            _keySelector = Check.IsNotNull(keySelector, nameof(keySelector));
        }

        /// <summary>
        /// Replaces the item at <paramref name="index"/>; the key index follows the new item's key.
        /// </summary>
        public void SetItemAtIndex(int index, TItem item) => SetItem(index, item);

        protected override TKey GetKeyForItem(TItem item) => _keySelector(item);
    }
}
