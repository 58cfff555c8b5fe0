/*
 * Wraps string.IsNullOrEmpty and IsNullOrWhiteSpace with NotNullWhen(false), so nullable analysis
 * treats the argument as non-null after a false result.
 */
namespace NullableReferenceTypesSupport {

    internal static class String {
        public static bool IsNullOrEmpty([System.Diagnostics.CodeAnalysis.NotNullWhen(returnValue: false)] string? value) => string.IsNullOrEmpty(value);
        public static bool IsNullOrWhiteSpace([System.Diagnostics.CodeAnalysis.NotNullWhen(returnValue: false)] string? value) => string.IsNullOrWhiteSpace(value);
    }
}
