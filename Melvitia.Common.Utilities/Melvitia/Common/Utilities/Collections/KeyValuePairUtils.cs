using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Collections;

public static class KeyValuePairUtils
{
    /// <summary>A log property: the value as text, an empty string for null.</summary>
    public static KeyValuePair<string, string> CreateStringPair(string key, object? value)
        => new KeyValuePair<string, string>(key, value?.ToString() ?? string.Empty);
}
