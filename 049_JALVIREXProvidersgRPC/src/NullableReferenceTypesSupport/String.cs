/*
 * Wraps the standard string null-or-empty and null-or-whitespace checks with NotNullWhen(false),
 * so the compiler treats the argument as non-null after a false result.
 */
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    internal static class String
    {
#pragma warning disable CS8774 // Member must have a non-null value when exiting.
        public static bool IsNullOrEmpty([NotNullWhen(returnValue: false)] string? value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhiteSpace([NotNullWhen(returnValue: false)] string? value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
#pragma warning restore CS8774 // Member must have a non-null value when exiting.
    }
}
