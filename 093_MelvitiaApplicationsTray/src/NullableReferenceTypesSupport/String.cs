/*
 * Wraps the string null checks so a false result tells nullable analysis that the value is
 * non-null.
 */
using System.Diagnostics.CodeAnalysis;

#nullable enable

namespace NullableReferenceTypesSupport
{
    internal static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);
    }
}
