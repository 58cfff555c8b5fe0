using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Melvitia.Common.Utilities.ExtensionMethods;

/// <summary>The newer frameworks' <c>ConcurrentDictionary.TryRemove(KeyValuePair)</c>, for .NET Framework.</summary>
public static class ConcurrentDictionaryExtensions
{
    /// <summary>Removes the entry only when the key still holds that value (compared atomically).</summary>
    public static bool TryRemove<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, KeyValuePair<TKey, TValue> item) =>
        ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item);
}
