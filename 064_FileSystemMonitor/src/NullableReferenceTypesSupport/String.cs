using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    /// <summary>
    /// Provides constants and static methods for working with strings.
    /// </summary>
    static class String
    {
        /// <summary>
        /// Indicates the value of the specified <see cref="String"/> is <see langword="null"/> or an Empty string.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns><see langword="true"/> if the value parameter is null or an empty string (""); otherwise, <see langword="false"/>.</returns>
        public static bool IsNullOrEmpty([NotNullWhen(false)] string value) => string.IsNullOrEmpty(value);

        /// <summary>
        /// Indicates whether a specified string is <see langword="null"/>, empty, or consists only of white-space characters.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns><see langword="true"/> if the <paramref name="value"/> parameter is <see langword="null"/>, empty, or consists only of white-space characters.</returns>
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string value) => string.IsNullOrWhiteSpace(value);
    }
}
