/*
 * Wraps string.IsNullOrEmpty and IsNullOrWhiteSpace with NotNullWhen(false), so nullable analysis
 * treats the argument as non-null after a false result.
 */
namespace NullableReferenceTypesSupport
{
    internal static class String
    {
        public static bool IsNullOrEmpty(
            [System.Diagnostics.CodeAnalysis.NotNullWhen(false)]
            string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhiteSpace(
            [System.Diagnostics.CodeAnalysis.NotNullWhen(false)]
            string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
