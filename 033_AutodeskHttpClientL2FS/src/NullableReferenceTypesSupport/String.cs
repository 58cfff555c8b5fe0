/*
 * Wraps string.IsNullOrEmpty and IsNullOrWhiteSpace, adding NotNullWhen(false) so nullable
 * analysis treats the argument as non-null after a false result.
 */
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    internal static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string value) => string.IsNullOrWhiteSpace(value);
    }
}
