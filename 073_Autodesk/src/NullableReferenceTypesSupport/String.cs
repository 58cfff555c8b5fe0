using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
#region Library type extensions

    // This file contains extension methods designed to teach nullability-aware
    // type library methods about their non-nullbility invariants.

    /// <summary>
    /// Extension methods to teach <see cref="string"/> about method invariants.
    /// </summary>
    internal static class String
    {
        /// <summary>
        /// Returns a value indicating whether a specified string is <see langword="null" /> or
        /// an empty string ("").
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>
        /// <see langword="true" /> if the <paramref name="value" /> parameter is
        /// <see langword="null" /> or an empty string (""); otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);

        /// <summary>
        /// Indicates whether a specified string is <see langword="null" />, empty,
        /// or consists only of white-space characters.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>
        /// <see langword="true" /> if the <paramref name="value" /> parameter is <see langword="null" />,
        /// or if <paramref name="value" /> consists exclusively of white-space characters.
        /// </returns>
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);
    }
#endregion
}
