using System.Collections.Generic;

namespace Melvitia.Common.Utilities;

public static class KeyValuePairExtensions
{
    /// <summary>Lets a key/value pair be deconstructed, as in <c>foreach (var (key, value) in dictionary)</c>.</summary>
    public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
    {
        key = pair.Key;
        value = pair.Value;
    }
}
