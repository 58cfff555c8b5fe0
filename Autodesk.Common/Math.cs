using System;

namespace Autodesk.Common;

public static class Math
{
    /// <summary>The value, moved into [min, max] when it lies outside.</summary>
    /// <exception cref="ArgumentException">min is greater than max.</exception>
    public static T Clamp<T>(T value, T min, T max)
        where T : IComparable<T>
    {
        if (min.CompareTo(max) > 0)
            throw new ArgumentException($"The minimum {min} is greater than the maximum {max}.", nameof(min));
        return value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
    }
}
