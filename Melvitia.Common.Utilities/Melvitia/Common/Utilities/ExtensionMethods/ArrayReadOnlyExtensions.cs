using System;
using System.Collections.ObjectModel;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class ArrayReadOnlyExtensions
{
    /// <summary>A read-only view of the array (Array.AsReadOnly as an extension).</summary>
    public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] array) => Array.AsReadOnly(array);
}
