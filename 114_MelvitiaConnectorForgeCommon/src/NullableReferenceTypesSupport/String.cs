/*
 * Thin wrappers over the string null checks that add NotNullWhen(false), so nullable analysis
 * treats the argument as non-null after a false result.
 */
namespace NullableReferenceTypesSupport
{
    using System.Diagnostics.CodeAnalysis;

    internal static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
