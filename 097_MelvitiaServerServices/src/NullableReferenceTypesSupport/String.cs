// NullableReferenceTypesSupport.cs
#if !NET6_0_OR_GREATER
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once CheckNamespace
    internal static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
#endif
