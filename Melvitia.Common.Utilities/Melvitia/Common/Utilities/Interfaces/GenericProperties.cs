using System;
using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>Extra properties of a generic analytics event: name/value pairs in fixed slots.</summary>
public class GenericProperties
{
    private readonly Dictionary<ReservedGenericProperties, Tuple<string, string>> _slots = new Dictionary<ReservedGenericProperties, Tuple<string, string>>();

    public void Set(ReservedGenericProperties slot, Tuple<string, string> nameAndValue) => _slots[slot] = nameAndValue;

    /// <summary>Fills slot 1 to 5 (ReservedGenericProperty1 to 5).</summary>
    public void Set(int slot, Tuple<string, string> nameAndValue) => Set((ReservedGenericProperties)(slot - 1), nameAndValue);

    public Tuple<string, string>? Get(ReservedGenericProperties slot) => _slots.TryGetValue(slot, out var v) ? v : null;

    /// <summary>All properties as name/value pairs, slots first.</summary>
    public virtual IEnumerable<KeyValuePair<string, string>> ToPairs()
    {
        foreach (var slot in _slots)
        {
            yield return new KeyValuePair<string, string>(slot.Value.Item1, slot.Value.Item2);
        }
    }
}
