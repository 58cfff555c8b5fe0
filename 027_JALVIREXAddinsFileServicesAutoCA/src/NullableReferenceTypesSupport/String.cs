/*
 * Wraps string.IsNullOrEmpty and IsNullOrWhiteSpace with NotNullWhen(false), so nullable analysis
 * treats the argument as non-null after a false result.
 */
namespace NullableReferenceTypesSupport
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    internal static class String
    {
        /// <inheritdoc cref="string.IsNullOrEmpty"/>
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);

        /// <inheritdoc cref="string.IsNullOrWhiteSpace"/>
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);

    }
}
