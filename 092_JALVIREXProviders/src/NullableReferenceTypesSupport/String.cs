/*
 * Wraps the framework string checks so that, through NotNullWhen(false), the compiler treats the
 * argument as non-null after a false result.
 */
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    /// <summary>
    /// String helpers carrying nullable flow annotations.
    /// </summary>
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
