using System.Collections.Generic;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class DictionaryTryAddExtensions
{
    /// <summary>Adds the entry unless the key is there already; an existing value is kept. True when added.</summary>
    public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (dictionary.ContainsKey(key))
        {
            return false;
        }

        dictionary.Add(key, value);
        return true;
    }
}
