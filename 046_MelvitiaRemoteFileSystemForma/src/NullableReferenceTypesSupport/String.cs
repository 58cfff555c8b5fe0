/*
 * Wraps string.IsNullOrEmpty and IsNullOrWhiteSpace so that nullable analysis treats the argument
 * as non-null after a false result.
 */
namespace NullableReferenceTypesSupport
{
    using System.Diagnostics.CodeAnalysis;

    internal static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);
    }
}
