using System;
using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Collections;

/// <summary>
/// Compares with an equality function alone, for values that have no hash code matching it: every
/// value hashes alike, so hashed collections (Distinct, HashSet) fall back to the function for
/// each pair.
/// </summary>
public sealed class EqualityOnlyEqualityComparer<T> : IEqualityComparer<T>
{
    private readonly Func<T, T, bool> _equals;

    public EqualityOnlyEqualityComparer(Func<T, T, bool> equals)
    {
        _equals = equals ?? throw new ArgumentNullException(nameof(equals));
    }

    public bool Equals(T x, T y) => _equals(x, y);

    public int GetHashCode(T obj) => 0;
}
