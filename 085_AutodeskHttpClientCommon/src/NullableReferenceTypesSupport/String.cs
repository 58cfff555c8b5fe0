/*
 * Wraps the string checks with NotNullWhen(false), so after a false result the compiler treats the
 * value as non-null.
 */
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    internal static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) =>
            string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) =>
            string.IsNullOrWhiteSpace(value);
    }
}
